/*
 * Assembles the real web program around a private in-memory SQLite database and a free local port,
 * for tests. A test seeds data with Database before calling StartAsync, then resolves services
 * with Get. Disposing stops the app but leaves the database open for the rest of the process.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using SqlSugar;
using WelbeLio.Entity.Map;
using WelbeLio.WebApi;

namespace WelbeLio.Tests
{
    /// <summary>
    /// 按 Program.cs 组装的程序, 使用空闲的本机端口和内存中的临时 SQLite 数据库(不留文件): 程序的后台线程在释放后
    /// 仍会访问数据库, 所以由一个始终打开的连接保留它, 直到测试进程结束
    /// </summary>
    public sealed class TestProgram : IAsyncDisposable
    {
        /// <summary>
        /// Static and never cleared, so every database created here lives until the test process
        /// ends.
        /// </summary>
        private static readonly List<SqliteConnection> KeepAlive = new List<SqliteConnection>();

        /// <summary>
        /// With a shared cache, connections that use the same name see one database; the GUID gives
        /// each instance its own.
        /// </summary>
        private readonly string _connectionString = $"Data Source=welbelio-{Guid.NewGuid():N};Mode=Memory;Cache=Shared";

        public TestProgram()
        {
            // An in-memory database is dropped when its last connection closes, so this connection
            // is opened first and never closed.
            var connection = new SqliteConnection(_connectionString);
            connection.Open();
            KeepAlive.Add(connection);
        }

        public WebApplication App { get; private set; }

        /// <summary>
        /// 程序启动前的数据库, 像用户已经录入的那样写入数据; 给出地图名时写入该地图并设为当前地图
        /// </summary>
        public SqlSugarClient Database(string currentMapName = null)
        {
            var db = new SqlSugarClient(_connectionString);
            db.InitTables(typeof(Program).Assembly);
            if (currentMapName != null)
            {
                // Writing both rows creates the map and marks it as the current one.
                db.Insert(new MapEntity { MapName = currentMapName });
                db.Insert(new CurrentMapEntity { MapName = currentMapName });
            }
            return db;
        }

        public async Task<TestProgram> StartAsync()
        {
            // Port 0 lets the system choose a free port, so parallel runs do not collide.
            App = await Program.StartAsync(new[] { $"--ConnectionStrings:Default={_connectionString}", "--Urls=http://127.0.0.1:0" });
            return this;
        }

        public T Get<T>()
        {
            // Throws when the service is not registered.
            return App.Services.GetRequiredService<T>();
        }

        public async ValueTask DisposeAsync()
        {
            // App is null when StartAsync was never called.
            if (App != null)
            {
                await App.DisposeAsync();
            }
        }
    }
}
