/*
 * Serializable panel whose only serialized state is its RenderSize, written by GetObjectData and
 * read back by the deserializing constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.Serialization;
using SerializationInfo = System.Runtime.Serialization.SerializationInfo;
using StreamingContext = System.Runtime.Serialization.StreamingContext;

namespace Valbeza.Controls.Internal
{
	[Serializable]
	class VisualNode : Panel, ISerializable
	{

		public VisualNode()
        {}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("RenderSize", RenderSize);
		}

        public VisualNode(SerializationInfo info, StreamingContext context)
        {
            // The type passed to GetValue is taken from the current RenderSize, so it is Size.
            RenderSize = (Size)info.GetValue("RenderSize", RenderSize.GetType());
        }
    }
}
