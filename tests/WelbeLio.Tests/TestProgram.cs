using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using SqlSugar;
using WelbeLio.WebApi;

namespace WelbeLio.Tests
{
    /// <summary>
    /// 按 Program.cs 组装的程序, 使用临时 SQLite 文件和空闲的本机端口; 释放时删除该文件
    /// </summary>
    public sealed class TestProgram : IAsyncDisposable
    {
        private readonly string _file = Path.Combine(Path.GetTempPath(), $"welbelio-{Guid.NewGuid():N}.db");

        public WebApplication App { get; private set; }

        /// <summary>
        /// 程序启动前的数据库, 像用户已经录入的那样写入数据
        /// </summary>
        public SqlSugarClient Database()
        {
            var db = new SqlSugarClient($"Data Source={_file}");
            db.InitTables(typeof(Program).Assembly);
            return db;
        }

        public async Task<TestProgram> StartAsync()
        {
            App = await Program.StartAsync(new[] { $"--ConnectionStrings:Default=Data Source={_file}", "--Urls=http://127.0.0.1:0" });
            return this;
        }

        public T Get<T>()
        {
            return App.Services.GetRequiredService<T>();
        }

        public async ValueTask DisposeAsync()
        {
            if (App != null)
            {
                await App.DisposeAsync();
            }
            File.Delete(_file);
        }
    }
}
