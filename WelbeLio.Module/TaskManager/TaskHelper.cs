/*
 * Converts AGV task descriptions between three forms: raw task JSON text, the TaskJson object
 * whose TaskInfo list holds Move, Pick and Drop steps that each carry a serialized TaskMes, and
 * the typed MoveTask, PickTask and DropTask payloads inside those steps. GetTaskJson builds a
 * TaskJson from a TaskCreateDto through the step factories at the bottom of the class.
 * GetNewTaskJson and GetNewTaskJsonNoAction turn a TaskJson into text with backslashes stripped,
 * and DealTaskJson and the string-based getters read that text back by rewriting its quotes first.
 * GetLanguage and GetLanguageText load a word table from a spreadsheet and look words up in it.
 * Every method is static, no state is shared, and many methods turn any exception into a null
 * result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WelbeLio.Common.Enums;
using WelbeLio.Dto.AgvTask;
using WelbeLio.Entity.AgvTask;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace WelbeLio.Module.TaskManager
{
    /// <summary>
    /// 任务助手
    /// </summary>
    public class TaskHelper
    {
        /// <summary>
        /// 处理任务Json
        /// </summary>
        /// <param name="json">任务json字符串</param>
        /// <returns>任务Json实体类</returns>
        public static TaskJson DealTaskJson(string json)
        {
            try
            {
                // Turns every double quote into a single quote and then removes the quotes around
                // embedded objects, so a TaskMes sent as a quoted object like '{'EndNode':'A'}'
                // becomes a real nested object; Json.NET accepts single-quoted strings. This
                // undoes the bare inner quotes left by the backslash stripping in GetNewTaskJson.
                json = json.Replace("\"", "'");
                json = json.Replace("'{", "{");
                json = json.Replace("}'", "}");
                // Empty input deserializes to null, and a top-level array fails the cast; both end
                // in the catch and return null.
                JObject jobj = (JObject)JsonConvert.DeserializeObject(json);
                // A missing TaskId, TaskType, CarId or TaskInfo key makes ToString throw on null,
                // so the whole call returns null.
                var taskId = jobj["TaskId"].ToString();
                TaskType taskType;
                // An unparsable TaskType leaves the enum's default value rather than failing.
                Enum.TryParse(jobj["TaskType"].ToString(), out taskType);
                int carId = 0;
                // An unparsable CarId silently becomes 0.
                int.TryParse(jobj["CarId"].ToString(), out carId);
                TaskJson task = new TaskJson() { CarId = carId, TaskId = taskId, TaskType = taskType, TaskInfo = new List<TaskInfoMes>() };
                JArray jarr = JArray.Parse(jobj["TaskInfo"].ToString());
                for (int i = 0; i < jarr.Count; i++)
                {
                    // Index must be an integer string even for Pick and Drop steps whose value is
                    // replaced below, because int.Parse throws and the whole call then returns
                    // null.
                    string tag = jarr[i]["Index"].ToString();
                    string gType = jarr[i]["GeneralType"].ToString();
                    // After the quote rewriting, TaskMes is a nested object, so ToString gives
                    // standard double-quoted JSON that the typed getters can deserialize.
                    var tTag = jarr[i]["TaskMes"].ToString();
                    var taskInfo = new TaskInfoMes()
                    {
                        Index = int.Parse(tag),
                        GeneralType = gType,
                        TaskMes = tTag
                    };
                    // Move steps keep their incoming Index, Pick and Drop steps are renumbered to
                    // their list position, and any other GeneralType is dropped. Example: Move(5),
                    // Pick(9), Drop(9) gives Move 5, Pick 1, Drop 2.
                    if (gType == "Move")
                    {
                        task.TaskInfo.Add(taskInfo);
                    }
                    else if (gType == "Pick")
                    {
                        taskInfo.Index = task.TaskInfo.Count;
                        task.TaskInfo.Add(taskInfo);
                    }
                    else if (gType == "Drop")
                    {
                        taskInfo.Index = task.TaskInfo.Count;
                        task.TaskInfo.Add(taskInfo);
                    }
                }
                return task;
            }
            catch (Exception ex)
            {
                // Callers get null on any parse failure and must check for it.
                return null;
            }
        }

        /// <summary>
        /// 获得任务Json
        /// </summary>
        /// <param name="task">任务实体类</param>
        /// <returns>任务Json实体类</returns>
        public static TaskJson GetTaskJson(TaskCreateDto task)
        {
            try
            {
                TaskJson taskJson = new TaskJson()
                {
                    TaskId = task.TaskId,
                    TaskType = task.TaskType,
                    CarId = task.CarId,
                    TaskInfo = new List<TaskInfoMes>()
                };
                // One counter is shared by all steps, so indices run 0, 1, 2… in list order with
                // no gaps.
                int tag = 0;
                foreach (var item in task.NodeList)
                {
                    // Example: node A of NodeType 1 with layer 0, then node B of NodeType 2 with
                    // layer 2, gives Move(0,A,1), Pick(1,A,layer 1), Move(2,B,2), Drop(3,B,layer
                    // 2). This is the four-step layout GetNewTaskJson expects. Other NodeType
                    // values add nothing and do not advance the counter.
                    switch (item.NodeType)
                    {
                        case 1://取货
                            var move1 = GetMoveTaskMes(tag++, item.Node, 1);
                            taskJson.TaskInfo.Add(move1);
                            var pick1 = GetPickTaskMes(tag++, item.Node, item.Layer);
                            taskJson.TaskInfo.Add(pick1);
                            break;
                        case 2:
                            var move2 = GetMoveTaskMes(tag++, item.Node, 2);
                            taskJson.TaskInfo.Add(move2);
                            var drop2 = GetDropTaskMes(tag++, item.Node, item.Layer, 2);
                            taskJson.TaskInfo.Add(drop2);
                            break;
                        // NodeType 3 only travels to the node and adds no pick or drop step.
                        case 3:
                            var move3 = GetMoveTaskMes(tag++, item.Node, 3);
                            taskJson.TaskInfo.Add(move3);
                            break;
                    }
                }
                return taskJson;
            }
            catch (Exception ex)
            {
                // Reached, for instance, when task or its NodeList is null.
                return null;
            }
        }
        /// <summary>
        /// 生成新的任务Json
        /// </summary>
        /// <param name="preTaskJson"></param>
        /// <returns></returns>
        public static string GetNewTaskJson(TaskJson preTaskJson)
        {
            try
            {
                // Slots 0 to 3 are assumed to be Move, Pick, Move and Drop; GeneralType is not
                // checked. With fewer than four steps the indexing throws and the catch returns
                // the task unchanged. Steps beyond the fourth are dropped.
                MoveTask move1 = JsonConvert.DeserializeObject<MoveTask>(preTaskJson.TaskInfo[0].TaskMes.ToString());
                PickTask pick = JsonConvert.DeserializeObject<PickTask>(preTaskJson.TaskInfo[1].TaskMes.ToString());
                MoveTask move2 = JsonConvert.DeserializeObject<MoveTask>(preTaskJson.TaskInfo[2].TaskMes.ToString());
                DropTask drop = JsonConvert.DeserializeObject<DropTask>(preTaskJson.TaskInfo[3].TaskMes.ToString());
                // The rebuilt task resets CarId to 0, keeps TaskId and TaskType, and renumbers the
                // steps 0 to 3.
                TaskJson newTask = new TaskJson()
                {
                    TaskId = preTaskJson.TaskId,
                    CarId = 0,
                    TaskType = preTaskJson.TaskType,
                    TaskInfo = new List<TaskInfoMes>() {
                        new TaskInfoMes() { Index=0,GeneralType="Move",TaskMes=JsonConvert.SerializeObject(move1)},
                        new TaskInfoMes() { Index=1,GeneralType="Pick",TaskMes=JsonConvert.SerializeObject(pick)},
                        new TaskInfoMes() { Index=2,GeneralType="Move",TaskMes=JsonConvert.SerializeObject(move2)},
                        new TaskInfoMes() { Index=3,GeneralType="Drop",TaskMes=JsonConvert.SerializeObject(drop)}
                    }
                };
                // Serializing escapes the quotes inside each TaskMes string as \". Removing every
                // backslash leaves bare quotes, which DealTaskJson's quote rewriting turns back
                // into nested objects. Any backslash inside node names is removed too.
                return JsonConvert.SerializeObject(newTask).Replace("\\", "");
            }
            catch (Exception ex)
            {
                // The fallback keeps the original CarId and TaskInfo, unlike the rebuilt form.
                return JsonConvert.SerializeObject(preTaskJson).Replace("\\", "");
            }
        }
        /// <summary>
        /// 获得无动作任务
        /// </summary>
        /// <param name="preTaskJson"></param>
        /// <returns></returns>
        public static string GetNewTaskJsonNoAction(TaskJson preTaskJson)
        {
            try
            {
                // The first two steps are read as moves whatever their GeneralType, and any Pick
                // or Drop step is left out of the result. The indices are 0 and 2 as written, and
                // CarId is reset to 0.
                MoveTask move1 = JsonConvert.DeserializeObject<MoveTask>(preTaskJson.TaskInfo[0].TaskMes.ToString());
                MoveTask move2 = JsonConvert.DeserializeObject<MoveTask>(preTaskJson.TaskInfo[1].TaskMes.ToString());
                TaskJson newTask = new TaskJson()
                {
                    TaskId = preTaskJson.TaskId,
                    CarId = 0,
                    TaskType = preTaskJson.TaskType,
                    TaskInfo = new List<TaskInfoMes>() {
                        new TaskInfoMes() { Index=0,GeneralType="Move",TaskMes=JsonConvert.SerializeObject(move1)},
                        new TaskInfoMes() { Index=2,GeneralType="Move",TaskMes=JsonConvert.SerializeObject(move2)}
                    }
                };
                return JsonConvert.SerializeObject(newTask).Replace("\\", "");
            }
            catch (Exception ex)
            {
                // On failure the input is serialized as it is, with the same backslash removal.
                return JsonConvert.SerializeObject(preTaskJson).Replace("\\", "");
            }
        }

        /// <summary>
        /// 获得取货终点
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static string GetPickNode(string json)
        {
            // Returns the EndNode of the step GetPickTask selects, or null when that lookup
            // returns null.
            var pick = GetPickTask(json);
            return pick?.EndNode;
        }

        /// <summary>
        /// 获得取货终点
        /// </summary>
        /// <param name="taskJson"></param>
        /// <returns></returns>
        public static string GetPickNode(TaskJson taskJson)
        {
            var pick = GetPickTask(taskJson);
            return pick?.EndNode;
        }

        /// <summary>
        /// 获得放货终点
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static string GetDropNode(string json)
        {
            // Returns the EndNode of the last Drop step, or of the last step of any type when
            // there is no Drop step; null when the lookup fails.
            var drop = GetDropTask(json);
            return drop?.EndNode;
        }
        /// <summary>
        /// 获得放货终点
        /// </summary>
        /// <param name="taskJson"></param>
        /// <returns></returns>
        public static string GetDropNode(TaskJson taskJson)
        {
            // Unlike the string form, this has no fallback: a task without a Drop step yields
            // null.
            var drop = GetDropTask(taskJson);
            return drop?.EndNode;
        }
        /// <summary>
        /// 获得取货任务信息
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static PickTask GetPickTask(string json)
        {
            try
            {
                // Same quote normalization as DealTaskJson, needed because raw text carries each
                // TaskMes as a quoted object.
                json = json.Replace("\"", "'");
                json = json.Replace("'{", "{");
                json = json.Replace("}'", "}");
                JObject jObj = (JObject)JsonConvert.DeserializeObject(json);
                if (jObj == null) return null;
                JArray jt = JArray.Parse(jObj["TaskInfo"].ToString());
                if (jt == null) return null;
                // Takes the first Pick step. If there is none, the first step of any type is read
                // as a PickTask, so for [Move to A, Drop at B] the pick node comes out as A. An
                // empty TaskInfo leaves null, which makes deserialization throw, and the method
                // returns null.
                var jValue = jt.FirstOrDefault(x => x["GeneralType"].ToString() == "Pick")?["TaskMes"].ToString();
                if (string.IsNullOrEmpty(jValue))
                    jValue = jt.FirstOrDefault()?["TaskMes"].ToString();
                var pick = JsonConvert.DeserializeObject<PickTask>(jValue);
                return pick;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 获得取货任务信息
        /// </summary>
        /// <param name="taskJson"></param>
        /// <returns></returns>
        public static PickTask GetPickTask(TaskJson taskJson)
        {
            try
            {
                if (taskJson == null) return null;
                // There is no fallback here: without a Pick step, null is passed to
                // DeserializeObject, which throws, and the catch returns null.
                var pick = JsonConvert.DeserializeObject<PickTask>(
                    taskJson.TaskInfo.FirstOrDefault(x => x.GeneralType == "Pick")?.TaskMes);
                return pick;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 获得放货任务信息
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static DropTask GetDropTask(string json)
        {
            try
            {
                json = json.Replace("\"", "'");
                json = json.Replace("'{", "{");
                json = json.Replace("}'", "}");
                JObject jObj = (JObject)JsonConvert.DeserializeObject(json);
                if (jObj == null) return null;
                JArray jt = JArray.Parse(jObj["TaskInfo"].ToString());
                if (jt == null) return null;
                // Takes the last Drop step and otherwise the last step of any type. For [Move A,
                // Pick A, Move B] the result holds B.
                var jValue = jt.LastOrDefault(x => x["GeneralType"].ToString() == "Drop")?["TaskMes"].ToString();
                if (string.IsNullOrEmpty(jValue))
                    jValue = jt.LastOrDefault()?["TaskMes"].ToString();
                var drop = JsonConvert.DeserializeObject<DropTask>(jValue);
                return drop;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 获得放货任务信息
        /// </summary>
        /// <param name="taskJson"></param>
        /// <returns></returns>
        public static DropTask GetDropTask(TaskJson taskJson)
        {
            try
            {
                if (taskJson == null) return null;
                // Takes the last Drop step. Without one, the call throws inside the try and
                // returns null.
                var drop = JsonConvert.DeserializeObject<DropTask>(
                    taskJson.TaskInfo.LastOrDefault(x => x.GeneralType == "Drop")?.TaskMes);
                return drop;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 获得取货任务信息集合
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static List<PickTask> GetPickTasks(string json)
        {
            try
            {
                json = json.Replace("\"", "'");
                json = json.Replace("'{", "{");
                json = json.Replace("}'", "}");
                JObject jObj = (JObject)JsonConvert.DeserializeObject(json);
                if (jObj == null) return null;
                JArray jt = JArray.Parse(jObj["TaskInfo"].ToString());
                if (jt == null) return null;
                // Collects every Pick step in list order; a task with no Pick steps gives an empty
                // list, not null.
                var jValues = jt.Where(x => x["GeneralType"].ToString() == "Pick")?.Select(x => x["TaskMes"].ToString())
                    .ToList();
                var pickTasks = new List<PickTask>();
                jValues?.ForEach(x =>
                {
                    // Steps whose TaskMes is a JSON null, which ToString turns into "", are
                    // skipped. One malformed payload aborts the whole call with null.
                    if (!string.IsNullOrEmpty(x))
                        pickTasks.Add(JsonConvert.DeserializeObject<PickTask>(x));
                });
                return pickTasks;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 获得取货任务信息集合
        /// </summary>
        /// <param name="taskJson"></param>
        /// <returns></returns>
        public static List<PickTask> GetPickTasks(TaskJson taskJson)
        {
            try
            {
                if (taskJson == null) return null;
                // Steps whose TaskMes is null or empty are skipped. A null TaskInfo throws and
                // returns null.
                var jValues = taskJson.TaskInfo.Where(x => x.GeneralType == "Pick")?.Select(x => x.TaskMes).ToList();
                var pickTasks = new List<PickTask>();
                jValues?.ForEach(x =>
                {
                    if (!string.IsNullOrEmpty(x))
                        pickTasks.Add(JsonConvert.DeserializeObject<PickTask>(x));
                });
                return pickTasks;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 获得放货任务信息集合
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static List<DropTask> GetDropTasks(string json)
        {
            try
            {
                json = json.Replace("\"", "'");
                json = json.Replace("'{", "{");
                json = json.Replace("}'", "}");
                JObject jObj = (JObject)JsonConvert.DeserializeObject(json);
                if (jObj == null) return null;
                JArray jt = JArray.Parse(jObj["TaskInfo"].ToString());
                if (jt == null) return null;
                // Works the same as GetPickTasks, but for Drop steps in list order.
                var jValues = jt.Where(x => x["GeneralType"].ToString() == "Drop")?.Select(x => x["TaskMes"].ToString())
                    .ToList();
                var dropTasks = new List<DropTask>();
                jValues?.ForEach(x =>
                {
                    if (!string.IsNullOrEmpty(x))
                        dropTasks.Add(JsonConvert.DeserializeObject<DropTask>(x));
                });
                return dropTasks;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 获得放货任务信息集合
        /// </summary>
        /// <param name="taskJson"></param>
        /// <returns></returns>
        public static List<DropTask> GetDropTasks(TaskJson taskJson)
        {
            try
            {
                if (taskJson == null) return null;
                // Works the same as the TaskJson form of GetPickTasks, but collects Drop payloads.
                var jValues = taskJson.TaskInfo.Where(x => x.GeneralType == "Drop")?.Select(x => x.TaskMes).ToList();
                var dropTasks = new List<DropTask>();
                jValues?.ForEach(x =>
                {
                    if (!string.IsNullOrEmpty(x))
                        dropTasks.Add(JsonConvert.DeserializeObject<DropTask>(x));
                });
                return dropTasks;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 获得所有节点信息
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static List<TaskMesBase> GetAllNodes(string json)
        {
            try
            {
                json = json.Replace("\"", "'");
                json = json.Replace("'{", "{");
                json = json.Replace("}'", "}");
                JObject jObj = (JObject)JsonConvert.DeserializeObject(json);
                if (jObj == null) return null;
                JArray jt = JArray.Parse(jObj["TaskInfo"].ToString());
                if (jt == null) return null;
                // Only Pick and Drop steps count as nodes; Move steps are left out.
                var jValues = jt.Where(x =>
                    x["GeneralType"].ToString() == "Pick" || x["GeneralType"].ToString() == "Drop")?.Select(x => x["TaskMes"].ToString())
                    .ToList();
                var nodes = new List<TaskMesBase>();
                jValues?.ForEach(x =>
                {
                    if (!string.IsNullOrEmpty(x))
                    {
                        // Each payload is read as TaskMesBase, so only the fields of that base
                        // type are kept.
                        var taskBase = JsonConvert.DeserializeObject<TaskMesBase>(x);
                        nodes.Add(taskBase);
                    }
                });
                // Distinct compares through TaskMesBase's own Equals and GetHashCode and keeps the
                // first occurrence of each entry in order.
                return nodes.Distinct().ToList();
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 移动任务信息
        /// </summary>
        /// <param name="index"></param>
        /// <param name="node"></param>
        /// <param name="type">取放标识</param>
        /// <returns></returns>
        public static TaskInfoMes GetMoveTaskMes(int index, string node, int type)
        {
            // Direction is fixed at 1, and type is stored unchanged; GetTaskJson passes the node
            // type, 1, 2 or 3.
            MoveTask t = new MoveTask()
            {
                EndNode = node,
                Type = type,
                Direction =1
            };
            TaskInfoMes tIM = new TaskInfoMes()
            {
                Index = index,
                GeneralType = "Move",
                TaskMes = JsonConvert.SerializeObject(t)
            };
            return tIM;
        }
        /// <summary>
        /// 取货任务信息
        /// </summary>
        /// <param name="index"></param>
        /// <param name="node"></param>
        /// <param name="layer"></param>
        /// <param name="taskType">任务类型，1取货，2放货</param>
        /// <returns></returns>
        public static TaskInfoMes GetPickTaskMes(int index, string node, int layer, int taskType = 1)
        {
            // A layer of 0 becomes 1 and any other value passes through, so 3 stays 3 and -1 stays
            // -1. taskType defaults to 1.
            PickTask t = new PickTask()
            {
                Type = taskType,
                EndNode = node,
                Layer = layer == 0 ? 1 : layer,
            };
            TaskInfoMes tIM = new TaskInfoMes()
            {
                Index = index,
                GeneralType = "Pick",
                TaskMes = JsonConvert.SerializeObject(t)
            };
            return tIM;
        }
        /// <summary>
        /// 取货任务信息
        /// </summary>
        /// <param name="index"></param>
        /// <param name="node"></param>
        /// <param name="layer"></param>
        /// <param name="taskType">任务类型，1取货，2放货</param>
        /// <returns></returns>
        public static TaskInfoMes GetPickTaskMes(int index, string node, int layer, int prepareTineHeight, int tineHeight, int taskType = 1)
        {
            // The same layer rule applies; both fork heights are copied without any range check.
            PickTask t = new PickTask()
            {
                Type = taskType,
                EndNode = node,
                Layer = layer == 0 ? 1 : layer,
                PrepareTineHeight = prepareTineHeight,
                PickTineHeight = tineHeight
            };
            TaskInfoMes tIM = new TaskInfoMes()
            {
                Index = index,
                GeneralType = "Pick",
                TaskMes = JsonConvert.SerializeObject(t)
            };
            return tIM;
        }
        /// <summary>
        /// 放货任务信息
        /// </summary>
        /// <param name="index"></param>
        /// <param name="node"></param>
        /// <param name="layer"></param>
        /// <param name="taskType">任务类型，1取货，2放货</param>
        /// <returns></returns>
        public static TaskInfoMes GetDropTaskMes(int index, string node, int layer, int taskType = 2)
        {
            // A layer of 0 becomes 1 and taskType defaults to 2; this step is tagged Drop.
            DropTask t = new DropTask()
            {
                Type = taskType,
                EndNode = node,
                Layer = layer == 0 ? 1 : layer
            };
            TaskInfoMes tIM = new TaskInfoMes()
            {
                Index = index,
                GeneralType = "Drop",
                TaskMes = JsonConvert.SerializeObject(t)
            };
            return tIM;
        }
        /// <summary>
        /// 放货任务信息
        /// </summary>
        /// <param name="index"></param>
        /// <param name="node"></param>
        /// <param name="layer"></param>
        /// <param name="taskType">任务类型，1取货，2放货</param>
        /// <returns></returns>
        public static TaskInfoMes GetDropTaskMes(int index, string node, int layer, int prepareTineHeight, int tineHeight, int taskType = 2)
        {
            // Same as the overload above, with the fork height stored as DropTineHeight.
            DropTask t = new DropTask()
            {
                Type = taskType,
                EndNode = node,
                Layer = layer == 0 ? 1 : layer,
                PrepareTineHeight = prepareTineHeight,
                DropTineHeight = tineHeight
            };
            TaskInfoMes tIM = new TaskInfoMes()
            {
                Index = index,
                GeneralType = "Drop",
                TaskMes = JsonConvert.SerializeObject(t)
            };
            return tIM;
        }

        /// <summary>
        /// 信息翻译
        /// </summary>
        /// <returns></returns>
        public static List<List<string>> GetLanguage()
        {
            // Each inner list is one spreadsheet row: the same word in every language column.
            List<List<string>> lstLanguage = new List<List<string>>();
            // The path is resolved against the process working directory, so the file found
            // depends on where the process was started.
            string filePath = Path.Combine(Environment.CurrentDirectory, "Files");
            string fileName = Path.Combine(filePath, "Standby.xls");
            // The Files folder is created if missing. A missing workbook gives an empty list, not
            // an error.
            if (!Directory.Exists(filePath)) Directory.CreateDirectory(filePath);
            if (File.Exists(fileName))
            {
                using FileStream excelFileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                // HSSF reads only the legacy binary .xls format. The sheet must be named exactly
                // "Sheet1", otherwise sheetExcel is null.
                HSSFSheet sheetExcel = (HSSFSheet)new
                    HSSFWorkbook(excelFileStream).GetSheet("Sheet1");
                int trows = sheetExcel?.LastRowNum ?? -1; //只取数据行，从0起; 没有 Sheet1 时为 -1
                // Row 0 must exist, because the column count is taken from it.
                if (trows >= 0 && sheetExcel.GetRow(0) != null)
                {
                    // LastCellNum is one past the last cell index; cells in A to C give 3. That
                    // bound applies to every row, so cells beyond the first row's width are
                    // ignored.
                    short tCells = sheetExcel.GetRow(0).LastCellNum; //总列数,这以第一行第一列，必须有一列总列数没数
                    // The loop starts at row 0, so the header row is itself stored if all its
                    // cells are filled.
                    for (int i = 0; i <= trows; i++)
                    {
                        IRow tRowValue = sheetExcel.GetRow(i);
                        if (tRowValue != null)
                        {
                            List<string> lst = new List<string>();
                            // Each row starts at its own first cell, and null cells are skipped
                            // rather than padded, so later values shift left in the list.
                            for (int ii = tRowValue.FirstCellNum; ii < tCells; ii++)
                            {
                                ICell tCellValue = tRowValue.GetCell(ii);
                                if (tCellValue != null)
                                {
                                    switch (tCellValue.CellType)
                                    {
                                        case CellType.Numeric:
                                            // Numbers are formatted with the current culture, so 2
                                            // gives "2" but 1.5 may become "1,5" under a
                                            // comma-decimal culture.
                                            lst.Add(tCellValue.NumericCellValue.ToString().Trim());
                                            break;
                                        case CellType.String:
                                            lst.Add(tCellValue.StringCellValue.Trim());
                                            break;
                                        default:
                                            // Formula, boolean and blank cells give "", which
                                            // fails the check below and drops the whole row.
                                            lst.Add("");
                                            break;
                                    }
                                }
                            }
                            if (lst.Count > 0)
                            {
                                var lstNew = lst.ToList();
                                // Only rows whose collected values are all non-empty are kept.
                                if (lstNew.All(p => !string.IsNullOrEmpty(p)))
                                {
                                    // A row is skipped if any kept row already holds its first
                                    // value in any column. Example: ["A","B"] is kept, then
                                    // ["B","C"] is skipped.
                                    if (lstLanguage.Where(p => p.Contains(lstNew[0])).Count() == 0)
                                        lstLanguage.Add(lstNew);
                                }
                            }
                            lst = null;
                        }
                    }
                }
                excelFileStream.Close();
            }
            return lstLanguage;
        }
        /// <summary>
        /// 翻译单词
        /// </summary>
        /// <param name="str">单词</param>
        /// <param name="tag">标识，0中文；1韩语</param>
        /// <param name="lstWords">语言列表</param>
        /// <returns></returns>
        public static string GetLanguageText(string str, int tag, List<List<string>> lstWords)
        {
            // The first row that holds str in any column wins, whichever language str is written
            // in.
            foreach (List<string> lst in lstWords)
            {
                if (!lst.Contains(str)) continue;
                // If that row is too short for the requested column, the search stops and str
                // comes back unchanged; later rows are not tried.
                if (lst.Count <= tag) break;
                return lst[tag];
            }
            // Unknown words come back unchanged. A null lstWords makes the foreach throw.
            return str;
        }
    }
}
