using System.Drawing;

namespace Obtedex.EncoreBasic.InfrastructureViewInterface
{
    /// <summary>
    /// The info area every view shows and every presenter writes its messages to.
    /// </summary>
    public interface IBaseView
    {
        string InfoText { set; }
        Color InfoForeColor { set; }
        Color InfoBackColor { set; }
    }
}
