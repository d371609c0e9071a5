using System.CodeDom.Compiler;

namespace M4.jalvador.platform
{
	[GeneratedCode("System.Web.Services", "4.0.30319.1")]
	public delegate void ListPublicDataCompletedEventHandler(object sender, ListPublicDataCompletedEventArgs e);
}
