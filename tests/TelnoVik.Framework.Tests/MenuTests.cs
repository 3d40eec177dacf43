using Ext.Net;
using TelnoVik.Framework;
using Xunit;

namespace TelnoVik.Framework.Tests
{
    public class MenuTests
    {
        [Fact]
        public void CreateTreeRoot_SetsUpRootPanelAndTree()
        {
            TreeNode root = new TreeNode();
            TreePanel treePanel = new TreePanel();
            Panel panel = new Panel();

            new sys_menu().CreateTreeRoot(root, treePanel, panel);

            Assert.True(root.Expanded);
            Assert.Equal(Icon.Feed, root.Icon);
            Assert.Same(root, Assert.Single(treePanel.Root));
            Assert.Equal("示例CAAP beta1.0", panel.Title);
            Assert.Equal(1, treePanel.Listeners.ExpandNode.Delay);
        }
    }
}
