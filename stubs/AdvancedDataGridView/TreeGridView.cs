// 替身: AdvancedDataGridView 的 TreeGridView / TreeGridColumn / TreeGridNode (损益科目发生额树所用成员)。
// 节点即表格行, 按树序排在父节点之后; 树列按层级缩进, 点击 +/- 折叠或展开子节点。
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AdvancedDataGridView
{
    public class TreeGridView : DataGridView
    {
        internal const int Indent = 16;

        public TreeGridView()
        {
            Nodes = new TreeGridNodeCollection(this, null);
        }

        public TreeGridNodeCollection Nodes { get; }

        public ImageList ImageList { get; set; }

        /// <summary>
        /// ShowLines is only stored and no tree lines are drawn in this stub, unlike
        /// AdvancedDataGridView, which draws lines between nodes.
        /// </summary>
        public bool ShowLines { get; set; }

        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            base.OnCellPainting(e);
            TreeGridNode node = e.RowIndex < 0 || e.ColumnIndex < 0 ? null : Rows[e.RowIndex] as TreeGridNode;
            if (node == null || !(Columns[e.ColumnIndex] is TreeGridColumn) || node.Nodes.Items.Count == 0)
                return;
            e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
            Rectangle box = new Rectangle(e.CellBounds.X + node.Level * Indent + 3, e.CellBounds.Y + (e.CellBounds.Height - 9) / 2, 8, 8);
            int y = box.Y + 4;
            e.Graphics.DrawRectangle(Pens.Gray, box);
            e.Graphics.DrawLine(Pens.Black, box.X + 2, y, box.Right - 2, y);
            if (!node.IsExpanded)
                e.Graphics.DrawLine(Pens.Black, box.X + 4, box.Y + 2, box.X + 4, box.Bottom - 2);
            e.Handled = true;
        }

        protected override void OnCellMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnCellMouseClick(e);
            TreeGridNode node = e.RowIndex < 0 || e.ColumnIndex < 0 ? null : Rows[e.RowIndex] as TreeGridNode;
            if (node != null && Columns[e.ColumnIndex] is TreeGridColumn && e.X >= node.Level * Indent && e.X < (node.Level + 1) * Indent)
            {
                if (node.IsExpanded)
                    node.Collapse();
                else
                    node.Expand();
            }
        }
    }

    public class TreeGridColumn : DataGridViewTextBoxColumn
    {
        public Image DefaultNodeImage { get; set; }
    }

    public class TreeGridNode : DataGridViewRow
    {
        internal int Level;

        internal bool IsExpanded;

        public TreeGridNode()
        {
            Nodes = new TreeGridNodeCollection(null, this);
        }

        public TreeGridNodeCollection Nodes { get; }

        public bool Expand()
        {
            IsExpanded = true;
            Show(Visible);
            return true;
        }

        internal void Collapse()
        {
            IsExpanded = false;
            Show(false);
        }

        // 子孙行可见当且仅当其祖先都展开
        private void Show(bool visible)
        {
            foreach (TreeGridNode child in Nodes.Items)
            {
                child.Visible = visible;
                child.Show(visible && child.IsExpanded);
            }
        }

        internal TreeGridNode Last()
        {
            return Nodes.Items.Count == 0 ? this : Nodes.Items[Nodes.Items.Count - 1].Last();
        }

        internal void RemoveRows()
        {
            Nodes.Clear();
            DataGridView.Rows.Remove(this);
        }
    }

    public class TreeGridNodeCollection
    {
        internal readonly List<TreeGridNode> Items = new List<TreeGridNode>();

        private readonly TreeGridView grid;

        private readonly TreeGridNode owner;

        internal TreeGridNodeCollection(TreeGridView grid, TreeGridNode owner)
        {
            this.grid = grid;
            this.owner = owner;
        }

        public TreeGridNode Add(params object[] values)
        {
            DataGridView view = owner == null ? grid : owner.DataGridView;
            TreeGridNode node = new TreeGridNode();
            node.Level = owner == null ? 0 : owner.Level + 1;
            node.CreateCells(view, values);
            for (int i = 0; i < node.Cells.Count; i++)
            {
                if (view.Columns[i] is TreeGridColumn)
                    node.Cells[i].Style.Padding = new Padding((node.Level + 1) * TreeGridView.Indent, 0, 0, 0);
            }
            node.Visible = owner == null || owner.Visible && owner.IsExpanded;
            view.Rows.Insert((Items.Count > 0 ? Items[Items.Count - 1].Last().Index : owner == null ? -1 : owner.Index) + 1, node);
            Items.Add(node);
            return node;
        }

        public void Clear()
        {
            foreach (TreeGridNode node in Items)
                node.RemoveRows();
            Items.Clear();
        }
    }
}
