// Stand-in for Telerik.Web.UI's grid: a DataGrid whose rows are GridDataItems, that asks
// its page for data through NeedDataSource when it is first shown and keeps its rows
// and their controls across postbacks.
using System;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public class GridNeedDataSourceEventArgs : EventArgs { }

    public delegate void GridNeedDataSourceEventHandler(object source, GridNeedDataSourceEventArgs e);

    public class GridItem : DataGridItem
    {
        public GridItem(int itemIndex, int dataSetIndex, ListItemType itemType)
            : base(itemIndex, dataSetIndex, itemType)
        {
        }

        public bool Selected { get; set; }
    }

    public class GridDataItem : GridItem
    {
        public GridDataItem(int itemIndex, int dataSetIndex, ListItemType itemType)
            : base(itemIndex, dataSetIndex, itemType)
        {
        }
    }

    public class GridBoundColumn : BoundColumn
    {
        public string UniqueName { get; set; }
    }

    public class RadGrid : DataGrid
    {
        public event GridNeedDataSourceEventHandler NeedDataSource;

        /// <summary>
        /// The grid's one table: the grid itself.
        /// </summary>
        public RadGrid MasterTableView
        {
            get { return this; }
        }

        public DataGridColumn GetColumn(string uniqueName)
        {
            foreach (DataGridColumn column in Columns)
            {
                GridBoundColumn bound = column as GridBoundColumn;
                if (bound != null && bound.UniqueName == uniqueName)
                    return column;
            }
            return null;
        }

        protected override DataGridItem CreateItem(int itemIndex, int dataSourceIndex, ListItemType itemType)
        {
            return new GridDataItem(itemIndex, dataSourceIndex, itemType);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!Page.IsPostBack && NeedDataSource != null)
            {
                NeedDataSource(this, new GridNeedDataSourceEventArgs());
                DataBind();
            }
        }
    }
}
