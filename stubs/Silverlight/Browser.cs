// Stand-in for the Silverlight runtime: the hosting browser page. There is no browser here, so
// the script that the page is given to run is written to standard error.
namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window = new HtmlWindow();
    }

    public class HtmlWindow
    {
        public object Eval(string code)
        {
            Console.Error.WriteLine(code);
            // Always null; the real Eval gives back the script's result.
            return null;
        }
    }
}
