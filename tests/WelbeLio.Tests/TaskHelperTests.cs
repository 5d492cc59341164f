/*
 * Tests TaskHelper in two parts: how a task JSON is built from a create request and read back, and
 * how the language table is loaded from an Excel file. The first test builds a task, serialises it
 * to a string, then checks that the string overloads read the same pick node, drop node, drop
 * layer and node list. The second writes a small workbook to the path the helper reads, checks the
 * result, and removes the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using WelbeLio.Dto.AgvTask;
using WelbeLio.Module.TaskManager;
using Xunit;

namespace WelbeLio.Tests
{
    public class TaskHelperTests
    {
        [Fact]
        public void PickDropAndAllNodesFromTaskJson()
        {
            // NodeType 1 marks the pick node and 2 the drop node; only the drop node carries a
            // Layer.
            var task = TaskHelper.GetTaskJson(new TaskCreateDto
            {
                TaskId = "T1",
                NodeList = new List<TaskNodeDto> { new TaskNodeDto { Node = "A1", NodeType = 1 }, new TaskNodeDto { Node = "B2", NodeType = 2, Layer = 2 } }
            });
            // Each node becomes a Move followed by its action, so two nodes give four steps in
            // node order.
            Assert.Equal(new[] { "Move", "Pick", "Move", "Drop" }, task.TaskInfo.Select(x => x.GeneralType));
            Assert.Equal("A1", TaskHelper.GetPickNode(task));
            Assert.Equal("B2", TaskHelper.GetDropNode(task));

            // The JSON string is checked with the string overloads, so the same answers must come
            // back after serialising.
            string json = TaskHelper.GetNewTaskJson(task);
            Assert.Equal("A1", TaskHelper.GetPickNode(json));
            Assert.Equal("B2", TaskHelper.GetDropNode(json));
            Assert.Equal(2, TaskHelper.GetDropTask(json).Layer);
            // Four steps yield two entries, A1 then B2, in the order the nodes were given.
            Assert.Equal(new[] { "A1", "B2" }, TaskHelper.GetAllNodes(json).Select(x => x.EndNode));
            Assert.Equal("B2", TaskHelper.GetDropNode(TaskHelper.DealTaskJson(json)));
        }

        [Fact]
        public void GetLanguageReadsSheet1OfStandbyXls()
        {
            // The path must match where GetLanguage reads, or the test reads some other file or
            // none at all.
            string file = Path.Combine(Environment.CurrentDirectory, "Files", "Standby.xls"); // TaskHelper.GetLanguage 读取的位置
            var book = new HSSFWorkbook();
            var sheet = book.CreateSheet("Sheet1");
            // The third row repeats the first row's key with a different value, to test duplicate
            // handling.
            string[][] rows = { new[] { "待命", "Standby" }, new[] { "充电", "Charge" }, new[] { "待命", "Wait" }, new[] { "取货", "Pick" } };
            for (int i = 0; i < rows.Length; i++)
            {
                var row = sheet.CreateRow(i);
                row.CreateCell(0).SetCellValue(rows[i][0]);
                row.CreateCell(1).SetCellValue(rows[i][1]);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // Disposing the stream closes the file before GetLanguage opens it.
            using (var fs = File.Create(file)) book.Write(fs);
            try
            {
                var words = TaskHelper.GetLanguage();
                // The duplicate key's row is missing and the others keep their order, so the first
                // row for a key wins.
                Assert.Equal(new[] { "Standby", "Charge", "Pick" }, words.Select(x => x[1]));
                // Index 1 selects the second column of the row whose first cell matches the key.
                Assert.Equal("Pick", TaskHelper.GetLanguageText("取货", 1, words));
            }
            finally
            {
                // Deleting in finally removes the file even when an assertion fails.
                File.Delete(file);
            }
        }
    }
}
