// Stand-in for Prism, written for this project: the XAML namespace the views use for Prism.Mvvm.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Mvvm")]
[assembly: XmlnsPrefix("http://prismlibrary.com/", "prism")]
