using System;
using System.Collections.Generic;
using System.Windows;
using Valbeza.Xml;

namespace Valbeza.Serialization
{
    /// <summary>
    /// State shared by all parts of one worksheet while it is written or read: the versions the
    /// file was written with, and the ids given to its regions.
    /// </summary>
    public interface ISerializationHelper
    {
        string ApplicationName { get; set; }

        Version AppVersion { get; set; }

        string Release { get; set; }

        Version FormatVersion { get; set; }

        string EngineVersion { get; set; }

        IDictionary<SchemasManager.SchemaNameEnum, Version> SerializedSchemaVersions { get; }

        long GetRegionId(UIElement region);

        void AssignNextRegionId(UIElement region);

        void SetRegionId(UIElement region, long regionId);

        UIElement GetRegionById(IEnumerable<UIElement> regions, long value);
    }
}
