using System.Resources;
using System.Windows.Markup;

[assembly: XmlnsPrefix("http://schemas.example/controls.text/2007", "ValbezaText")]
[assembly: XmlnsDefinition("http://schemas.example/controls.text/2007", "Valbeza.Controls.Text")]
