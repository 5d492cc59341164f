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
    /// The program as Program.cs joins it, on a temporary SQLite file and a free loopback port.
    /// </summary>
    public sealed class TestProgram : IAsyncDisposable
    {
        public readonly string ConnectionString = $"Data Source={Path.Combine(Path.GetTempPath(), $"welbelio-{Guid.NewGuid():N}.db")}";

        public WebApplication App { get; private set; }

        /// <summary>The database before the program starts, to put rows in it as a user would have.</summary>
        public SqlSugarClient Database()
        {
            var db = new SqlSugarClient(ConnectionString);
            db.InitTables(typeof(Program).Assembly);
            return db;
        }

        public async Task<TestProgram> StartAsync()
        {
            App = await Program.StartAsync(new[] { $"--ConnectionStrings:Default={ConnectionString}", "--Urls=http://127.0.0.1:0" });
            return this;
        }

        public T Get<T>() => App.Services.GetRequiredService<T>();

        public async ValueTask DisposeAsync() => await App.DisposeAsync();
    }
}
