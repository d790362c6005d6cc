// Stand-in for the Silverlight runtime: Flip-N-Find's files import these namespaces but call
// nothing in them, so each holds only a placeholder that lets its using line resolve.
namespace System.Windows.Ink
{
    internal class Placeholder
    {
    }
}

namespace System.Windows.Media.Animation
{
    internal class Placeholder
    {
    }
}

namespace System.Windows.Documents
{
    internal class Placeholder
    {
    }
}
