// Stand-in for Telerik.Web.UI's tree view: nested lists of nodes, each with a radio button
// to pick it; the tree is kept across postbacks and the picked node is SelectedNode.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public class RadTreeNode
    {
        private RadTreeNodeCollection _nodes;

        public RadTreeNode(string text)
        {
            Text = text;
            _nodes = new RadTreeNodeCollection(this);
        }

        public string Text { get; set; }
        public string ImageUrl { get; set; }
        public bool Expanded { get; set; }
        public object Parent { get; internal set; }

        public RadTreeNodeCollection Nodes
        {
            get { return _nodes; }
        }
    }

    public class RadTreeNodeCollection : Collection<RadTreeNode>
    {
        private object _owner;

        internal RadTreeNodeCollection(object owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, RadTreeNode item)
        {
            item.Parent = _owner;
            base.InsertItem(index, item);
        }
    }

    public class RadTreeView : WebControl, IPostBackDataHandler
    {
        private RadTreeNodeCollection _nodes;

        public RadTreeView()
        {
            _nodes = new RadTreeNodeCollection(this);
        }

        public RadTreeNodeCollection Nodes
        {
            get { return _nodes; }
        }

        public RadTreeNode SelectedNode { get; private set; }

        private static object[] SaveNodes(RadTreeNodeCollection nodes)
        {
            object[] state = new object[nodes.Count];
            for (int i = 0; i < state.Length; i++)
                state[i] = new object[] { nodes[i].Text, nodes[i].ImageUrl, nodes[i].Expanded, SaveNodes(nodes[i].Nodes) };
            return state;
        }

        private static void LoadNodes(RadTreeNodeCollection nodes, object[] state)
        {
            foreach (object[] nodeState in state)
            {
                RadTreeNode node = new RadTreeNode((string)nodeState[0]);
                node.ImageUrl = (string)nodeState[1];
                node.Expanded = (bool)nodeState[2];
                nodes.Add(node);
                LoadNodes(node.Nodes, (object[])nodeState[3]);
            }
        }

        protected override object SaveViewState()
        {
            return new Pair(base.SaveViewState(), SaveNodes(_nodes));
        }

        protected override void LoadViewState(object savedState)
        {
            Pair state = (Pair)savedState;
            base.LoadViewState(state.First);
            LoadNodes(_nodes, (object[])state.Second);
        }

        /// <summary>
        /// The picked node comes back as the indexes of its path, joined by '_'.
        /// </summary>
        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string value = postCollection[postDataKey];
            if (value != null)
            {
                RadTreeNodeCollection nodes = _nodes;
                foreach (string index in value.Split('_'))
                {
                    SelectedNode = nodes[int.Parse(index)];
                    nodes = SelectedNode.Nodes;
                }
            }
            return false;
        }

        /// <summary>
        /// Empty here, and LoadPostData always returns false, so picking a node raises no server
        /// event, unlike Telerik's tree, which raises NodeClick.
        /// </summary>
        public void RaisePostDataChangedEvent()
        {
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            RenderNodes(writer, _nodes, "");
        }

        private void RenderNodes(HtmlTextWriter writer, RadTreeNodeCollection nodes, string prefix)
        {
            writer.RenderBeginTag(HtmlTextWriterTag.Ul);
            for (int i = 0; i < nodes.Count; i++)
            {
                string value = prefix + i;
                writer.RenderBeginTag(HtmlTextWriterTag.Li);
                // Each node gets a radio input to pick it, which Telerik's tree does not render;
                // there a node is picked by clicking it.
                writer.AddAttribute(HtmlTextWriterAttribute.Type, "radio");
                writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
                writer.AddAttribute(HtmlTextWriterAttribute.Value, value);
                writer.RenderBeginTag(HtmlTextWriterTag.Input);
                writer.RenderEndTag();
                if (!string.IsNullOrEmpty(nodes[i].ImageUrl))
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Src, ResolveUrl(nodes[i].ImageUrl));
                    writer.RenderBeginTag(HtmlTextWriterTag.Img);
                    writer.RenderEndTag();
                }
                writer.WriteEncodedText(nodes[i].Text);
                // Children are written whatever Expanded says, whereas Telerik's tree hides those
                // of a collapsed node.
                if (nodes[i].Nodes.Count > 0)
                    RenderNodes(writer, nodes[i].Nodes, value + "_");
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
        }
    }
}
