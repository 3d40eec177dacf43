/*
 * Arguments are processed in order, and every insert finishes before the tree is fetched, so
 * BuildTree and CheckNodeCount run once, after the last argument.
 */
using System;
using Ext.Net;
using TelnoVik.Framework;

namespace OrgTree
{
    /// <summary>
    /// Adds each department given as id:parent_id:name that is not there yet,
    /// then prints the organization tree and the number of departments under the root "00".
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            sys_dept dal = new sys_dept();
            for (int i = 0; i < args.Length; i++)
            {
                // The limit of three keeps later colons in the name: "10:00:R&D:Lab" gives "10",
                // "00", "R&D:Lab", while "10:00" gives two parts and is skipped.
                string[] parts = args[i].Split(new[] { ':' }, 3);
                if (parts.Length == 3 && !dal.checkDeptid(parts[0]))
                {
                    // One timestamp is read per department, so its latest and create times are
                    // equal.
                    DateTime now = DateTime.Now;
                    // sort_id records the argument's position, e.g. 0 for the first argument.
                    dal.Add(new TelnoVik.Model.sys_dept
                    {
                        dept_id = parts[0], dept_pid = parts[1], dept_name = parts[2], short_name = "", tel = "",
                        fax = "", email = "", address = "", manager = "", remark = "", latest_date = now,
                        latest_time = now, latest_user_id = "", latest_dept_id = "", create_time = now,
                        create_user_id = "", sort_id = i
                    });
                }
            }
            Print(dal.BuildTree(null), 0);
            Console.WriteLine("departments under 00: " + dal.CheckNodeCount("00"));
        }

        static void Print(TreeNodeCollection nodes, int depth)
        {
            foreach (TreeNode node in nodes)
            {
                // Each child level is indented two more spaces, so a node at depth 2 gets four.
                Console.WriteLine(new string(' ', depth * 2) + node.NodeID + " " + node.Text);
                Print(node.Nodes, depth + 1);
            }
        }
    }
}
