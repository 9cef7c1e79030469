/*
 * Wraps a TextRegion as a TextBaseApi, adding no members of its own.
 */
using System.Windows;
using Valbeza.Controls.Text;

namespace Valbeza.SpiritAutomation
{
	public class TextRegionApi : TextBaseApi
	{
		public TextRegionApi(TextRegion textRegion) : base(textRegion)
		{
		}
	}
}
