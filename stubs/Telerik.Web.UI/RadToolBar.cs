// Stand-in for Telerik.Web.UI's toolbar: a row of buttons that post back to raise
// ButtonClick, after the page's client-side hook, if any, lets them.
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public class RadToolBarItem
    {
        public RadToolBarItem()
        {
            Enabled = true;
        }

        public bool Enabled { get; set; }
        public string Text { get; set; }
    }

    public class RadToolBarButton : RadToolBarItem
    {
        public string CommandName { get; set; }
        public bool IsSeparator { get; set; }
        public Unit Width { get; set; }
    }

    public class RadToolBarEventArgs : EventArgs
    {
        public RadToolBarEventArgs(RadToolBarItem item)
        {
            Item = item;
        }

        public RadToolBarItem Item { get; private set; }
    }

    public delegate void RadToolBarEventHandler(object sender, RadToolBarEventArgs e);

    [ParseChildren(true)]
    public class RadToolBar : WebControl, IPostBackEventHandler
    {
        private List<RadToolBarItem> _items = new List<RadToolBarItem>();

        public event RadToolBarEventHandler ButtonClick;

        /// <summary>
        /// Name of a script function called with a button's command name before it posts
        /// back; the button does not post back when the function answers false.
        /// </summary>
        public string OnClientButtonClicking { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public List<RadToolBarItem> Items
        {
            get { return _items; }
        }

        protected override object SaveViewState()
        {
            bool[] enabled = new bool[_items.Count];
            for (int i = 0; i < enabled.Length; i++)
                enabled[i] = _items[i].Enabled;
            return new Pair(base.SaveViewState(), enabled);
        }

        protected override void LoadViewState(object savedState)
        {
            Pair state = (Pair)savedState;
            base.LoadViewState(state.First);
            bool[] enabled = (bool[])state.Second;
            for (int i = 0; i < enabled.Length && i < _items.Count; i++)
                _items[i].Enabled = enabled[i];
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            foreach (RadToolBarItem item in _items)
            {
                RadToolBarButton button = item as RadToolBarButton;
                // Every button whose CommandName equals the argument raises ButtonClick here, so a
                // shared command name fires it more than once; Telerik raises it only for the
                // clicked item.
                if (button != null && button.CommandName == eventArgument && ButtonClick != null)
                    ButtonClick(this, new RadToolBarEventArgs(button));
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (RadToolBarItem item in _items)
            {
                RadToolBarButton button = item as RadToolBarButton;
                if (button == null || button.IsSeparator)
                {
                    writer.Write(" | ");
                    continue;
                }
                string postBack = Page.ClientScript.GetPostBackEventReference(this, button.CommandName);
                // Unlike Telerik, whose client handler receives sender and arguments and cancels
                // through set_cancel, this stub passes only the command name and cancels when the
                // function returns false.
                if (!string.IsNullOrEmpty(OnClientButtonClicking))
                    postBack = "if (" + OnClientButtonClicking + "('" + button.CommandName + "') !== false) " + postBack;
                writer.AddAttribute(HtmlTextWriterAttribute.Type, "button");
                writer.AddAttribute(HtmlTextWriterAttribute.Value, button.Text);
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, postBack);
                if (!button.Width.IsEmpty)
                    writer.AddStyleAttribute(HtmlTextWriterStyle.Width, button.Width.ToString());
                if (!button.Enabled)
                    writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
                writer.RenderBeginTag(HtmlTextWriterTag.Input);
                writer.RenderEndTag();
            }
        }
    }
}
