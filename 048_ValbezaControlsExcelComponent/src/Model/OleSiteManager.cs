/*
 * Static entry point that disposes every OleSite instance.
 */
using ZaltaVan;

namespace Valbeza.Controls.ExcelComponent.Model;

public static class OleSiteManager
{
    public static void DisposeOleSiteInstances()
    {
        OleSite.DisposeInstances();
    }
}
