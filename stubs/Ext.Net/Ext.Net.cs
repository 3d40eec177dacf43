// Stand-in for Ext.NET 1.x (Ext.Net.dll), which no package registry serves here.
// It holds only the members that TelnoVik.Framework uses, as plain data holders; it renders nothing.
using System.Collections.Generic;

namespace Ext.Net
{
    /// <summary>
    /// This stub has only three members, whereas Ext.NET's Icon enumeration lists a large set of
    /// icons, so other icons cannot be referenced against it.
    /// </summary>
    public enum Icon
    {
        None,
        House,
        Feed
    }

    public class ComponentListener
    {
        public string Fn { get; set; }
        public string Handler { get; set; }
        public int Delay { get; set; }
    }

    public class TreeNodeListeners
    {
        private readonly ComponentListener click = new ComponentListener();
        public ComponentListener Click { get { return click; } }
    }

    public class TreePanelListeners
    {
        private readonly ComponentListener expandNode = new ComponentListener();
        public ComponentListener ExpandNode { get { return expandNode; } }
    }

    public class TreeNode
    {
        private readonly TreeNodeCollection nodes = new TreeNodeCollection();
        private readonly TreeNodeListeners listeners = new TreeNodeListeners();
        public string NodeID { get; set; }
        public string Text { get; set; }
        public Icon Icon { get; set; }
        public string IconCls { get; set; }
        public bool Expanded { get; set; }
        public bool SingleClickExpand { get; set; }
        public TreeNodeCollection Nodes { get { return nodes; } }
        public TreeNodeListeners Listeners { get { return listeners; } }
    }

    public class TreeNodeCollection : List<TreeNode>
    {
    }

    public class Component
    {
        public virtual string XType { get { return "component"; } }
    }

    public class Panel : Component
    {
        public string Title { get; set; }
    }

    public class TreePanel : Panel
    {
        private readonly TreeNodeCollection root = new TreeNodeCollection();
        private readonly TreePanelListeners listeners = new TreePanelListeners();
        public TreeNodeCollection Root { get { return root; } }
        public TreePanelListeners Listeners { get { return listeners; } }
    }

    public class Toolbar
    {
        private readonly List<Component> items = new List<Component>();
        public List<Component> Items { get { return items; } }
    }

    public class Button : Component
    {
        public string CommandArgument { get; set; }
        public bool Disabled { get; set; }
        public override string XType { get { return "button"; } }
    }
}
