using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using SqlSugar;
using WelbeLio.Common.Auth;
using WelbeLio.IData.Agv;
using WelbeLio.IData.AgvTask;
using WelbeLio.IData.Config;
using WelbeLio.IData.Map;
using WelbeLio.IData.Storage;
using WelbeLio.IModule.AgvManager;
using WelbeLio.IModule.SaeaClient;
using WelbeLio.IModule.TaskManager;
using WelbeLio.IModule.TrafficManager;

namespace WelbeLio.WebApi
{
    public class Program
    {
        public static async Task Main(string[] args)
        {
            var app = await StartAsync(args);
            await app.WaitForShutdownAsync();
        }

        /// <summary>
        /// Builds the program (DI of every part), loads the live data, starts the background modules and the web host.
        /// </summary>
        public static async Task<WebApplication> StartAsync(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var services = builder.Services;
            services.AddControllers().AddNewtonsoftJson();
            services.AddHttpContextAccessor();
            services.AddSingleton<IUser, AspNetUser>();
            services.AddAutoMapper(cfg => cfg.AddProfile<MappingProfile>());
            services.AddSingleton(new SqlSugarClient(builder.Configuration.GetConnectionString("Default")));
            RegisterByConvention(services);

            var app = builder.Build();
            app.MapGet("/", () => "WelbeLio AGV dispatcher");
            app.MapControllers();

            await InitAsync(app.Services);
            await app.StartAsync();
            return app;
        }

        /// <summary>
        /// Every class that implements its I&lt;Name&gt; interface is registered against all its WelbeLio interfaces,
        /// one instance for all of them: services per request, everything else (data, modules, repositories) single.
        /// </summary>
        private static void RegisterByConvention(IServiceCollection services)
        {
            var types = typeof(Program).Assembly.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition && t.Namespace != null && t.Namespace.StartsWith("WelbeLio."))
                .Where(t => t.GetInterfaces().Any(i => i.Name == "I" + t.Name));
            foreach (var type in types)
            {
                var lifetime = type.Namespace.StartsWith("WelbeLio.Service.") ? ServiceLifetime.Scoped : ServiceLifetime.Singleton;
                services.Add(new ServiceDescriptor(type, type, lifetime));
                foreach (var contract in type.GetInterfaces())
                {
                    services.Add(new ServiceDescriptor(contract, sp => sp.GetRequiredService(type), lifetime));
                }
            }
        }

        /// <summary>
        /// Creates the tables, loads the configurations, lines, storages and AGVs into the live data classes, then starts
        /// the background modules.
        /// </summary>
        private static async Task InitAsync(IServiceProvider provider)
        {
            provider.GetRequiredService<SqlSugarClient>().InitTables(typeof(Program).Assembly);
            await provider.GetRequiredService<ISysBaseConfig>().ConfigInitAsync();
            await provider.GetRequiredService<ITaskBaseConfig>().ConfigInitAsync();
            await provider.GetRequiredService<ITaskPlanConfig>().ConfigInitAsync();
            await provider.GetRequiredService<IChargeConfig>().ConfigInitAsync();
            await provider.GetRequiredService<ITrafficConfig>().ConfigInitAsync();
            var carBaseConfig = provider.GetRequiredService<ICarBaseConfig>();
            await carBaseConfig.ConfigInitAsync();
            await provider.GetRequiredService<ICarBodyConfig>().ConfigInitAsync();
            await provider.GetRequiredService<ILineData>().LineDataInit();
            await provider.GetRequiredService<IStorageData>().DataInitAsync();
            var agvData = provider.GetRequiredService<IAgvData>();
            foreach (var config in carBaseConfig.Configs)
            {
                agvData.AddNetClientObject(config);
            }
            provider.GetRequiredService<IAgvTaskData>().PushBufferToDBThreadInit();

            provider.GetRequiredService<ISaeaClientMessageModule>().Init();
            var taskManagerModule = provider.GetRequiredService<ITaskManagerModule>();
            taskManagerModule.CreateTaskThreadInit();
            taskManagerModule.UnDoneTasksRefreshThreadInit();
            provider.GetRequiredService<IAgvManagerModule>().CacheAgvHeartbeatDataThreadInit();
            provider.GetRequiredService<IChargeStandbyModule>().AutoChargeAndStandByInit();
            provider.GetRequiredService<ITrafficManagerModule>().Start();
        }
    }
}
