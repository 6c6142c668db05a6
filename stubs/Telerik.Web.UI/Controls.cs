// Stand-in for Telerik.Web.UI, which no registry serves: small working controls with the
// members that this site's code and markup use. The controls below are declared by the
// site's pages and used for their types only.
using System.Web.UI;

namespace Telerik.Web.UI
{
    public class RadScriptManager : ScriptManager { }
    public class RadCodeBlock : Control { }
    public class RadStyleSheetManager : Control { }
    public class RadAjaxManager : Control { }
    public class RadAjaxLoadingPanel : Control { }
    public class RadPane : Control { }
    public class RadSplitter : Control { }
    public class RadWindow : Control { }
    public class RadWindowManager : Control { }
}
