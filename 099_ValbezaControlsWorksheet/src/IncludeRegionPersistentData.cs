/*
 * Restores a region that includes another worksheet. While the common deserialization runs, it
 * lets the include control resolve relationship ids to package parts. It applies the saved
 * calculation-disable flag and hands the epilog to the control.
 */
using System;
using System.IO.Packaging;
using Valbeza.Controls.Include;
using Valbeza.PersistentDataObjects;

namespace Valbeza.Controls.Worksheet
{
    public class IncludeRegionPersistentData : RegionPersistentData
    {
        readonly IncludeWorksheetControl _include;

        public IncludeRegionPersistentData(IncludeWorksheetControl include) : base(include)
        {
            _include = include;
        }

        /// <summary>
        /// Looks up the relationship by id on the current package part and fetches the target part
        /// from its package. Any exception in that chain yields null.
        /// </summary>
        PackagePart HandleGetPackagePartByRefId(String refId)
        {
            try
            {
                var relation = PackagePart.GetRelationship(refId);
                var packagePartUri = relation.TargetUri;
                return PackagePart.Package.GetPart(packagePartUri);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        protected override void Deserialize()
        {
            // The handler is attached only around base.Deserialize, so lookups are answered while
            // the control restores its content. It is detached right after.
            _include.GetPackagePartByRefId += HandleGetPackagePartByRefId;
            // The cast requires the region item to be an includeWorksheetType. The flag is applied
            // before base deserialization.
            this.HideFromCalculationContext = ((includeWorksheetType)RegionData.Item).disablecalc;
            base.Deserialize();
            _include.GetPackagePartByRefId -= HandleGetPackagePartByRefId;
        }

        /// <summary>
        /// The base epilog is not called; all post-load work is delegated to the include control.
        /// </summary>
        public override void DeserializeEpilog()
        {
            _include.DeserializeEpilog();
        }

        public override object Accept(IVisitor visitor)
        {
            if (!(visitor is IVisitorFuncOfRegionPersistentData))
                throw new ArgumentException("Unknown visitor type to IncludeRegionPersistentData");
            return ((IVisitorFuncOfRegionPersistentData)visitor).Visit(this);
        }
    }
}
