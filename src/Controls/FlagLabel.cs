using System.Windows.Controls;

namespace Norremex.Controls
{
    /// <summary>
    /// The title bar's status label.
    /// </summary>
    public class FlagLabel : Label
    {
    }
}
