/*
 * Three flags controlling a region image, with presets for RTF copy and image copy that take
 * opposite values for every flag.
 */
namespace Valbeza.Controls.Core
{
	public struct RegionImageSettings
	{
		public bool ApplyZoom;
		public bool ApplyTransparency;
		public bool ShrinkToFrame;

		public static RegionImageSettings DefaultForRtfCopy = new()
		{ ApplyZoom = false, ApplyTransparency = true, ShrinkToFrame = false };

		public static RegionImageSettings DefaultForImageCopy = new()
		{ ApplyZoom = true, ApplyTransparency = false, ShrinkToFrame = true };
	}
}
