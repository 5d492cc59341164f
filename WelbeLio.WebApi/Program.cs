/*
 * Builds and starts the web host: it registers controllers, JSON, AutoMapper, one shared
 * SqlSugarClient and every class found by naming convention, and it turns unhandled exceptions
 * into the API's JSON failure response. It then loads stored data into memory and starts the
 * background modules. StartAsync returns once the host is listening, and Main waits there until
 * shutdown. InitAsync runs before the host starts, so no request is served before configuration,
 * lines, storage and vehicles are loaded.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using SqlSugar;
using WelbeLio.Common.Auth;
using WelbeLio.Dto.ResponseDto;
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
        /// 创建程序(各部分的依赖注入), 加载实时数据, 启动后台模块和 Web 主机
        /// </summary>
        public static async Task<WebApplication> StartAsync(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var services = builder.Services;
            services.AddControllers().AddApplicationPart(typeof(Program).Assembly).AddNewtonsoftJson();
            services.AddHttpContextAccessor();
            services.AddSingleton<IUser, AspNetUser>();
            services.AddAutoMapper(cfg => cfg.AddProfile<MappingProfile>());
            // One client built from the Default connection string is shared by every singleton and
            // scoped class that asks for it.
            services.AddSingleton(new SqlSugarClient(builder.Configuration.GetConnectionString("Default")));
            RegisterByConvention(services);

            var app = builder.Build();
            //服务或模块抛出的异常: 以接口的 JSON 格式返回异常信息, 代码 500
            app.UseExceptionHandler(errorApp =>
            {
                errorApp.Run(context =>
                {
                    var error = context.Features.Get<IExceptionHandlerFeature>().Error;
                    // The exception handler middleware has already set the status to 500. This
                    // line writes the body in the same ResponseDto shape the controllers return,
                    // carrying the exception message.
                    return context.Response.WriteAsJsonAsync(ResponseDto.Fail(500, error.Message));
                });
            });
            app.MapControllers();

            await InitAsync(app.Services);
            await app.StartAsync();
            return app;
        }

        /// <summary>
        /// 实现了同名接口 I&lt;类名&gt; 的类按其全部接口注册, 各接口共用一个实例: 服务每个请求一个, 其余(数据、模块、仓储)单例
        /// </summary>
        private static void RegisterByConvention(IServiceCollection services)
        {
            foreach (var type in typeof(Program).Assembly.GetTypes())
            {
                if (!type.IsClass || type.IsAbstract || type.IsGenericTypeDefinition || type.Namespace == null || !type.Namespace.StartsWith("WelbeLio.")
                    || !type.GetInterfaces().Any(i => i.Name == "I" + type.Name))
                {
                    continue;
                }
                var lifetime = type.Namespace.StartsWith("WelbeLio.Service.") ? ServiceLifetime.Scoped : ServiceLifetime.Singleton;
                services.Add(new ServiceDescriptor(type, type, lifetime));
                foreach (var contract in type.GetInterfaces())
                {
                    // Every interface the class implements, not only the matching one, resolves
                    // through the concrete registration above, so within one lifetime all of them
                    // return the same instance.
                    services.Add(new ServiceDescriptor(contract, sp => sp.GetRequiredService(type), lifetime));
                }
            }
        }

        /// <summary>
        /// 建表, 把配置、线路、库位和车辆加载到实时数据类中, 再启动后台模块
        /// </summary>
        private static async Task InitAsync(IServiceProvider provider)
        {
            // Tables must exist before any ConfigInitAsync or data init reads them.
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
            // This loop runs after carBaseConfig.ConfigInitAsync so that Configs is filled. One
            // network client is added per vehicle config, and none when there are no configs.
            foreach (var config in carBaseConfig.Configs)
            {
                agvData.AddNetClientObject(config);
            }
            provider.GetRequiredService<IAgvTaskData>().PushBufferToDBThreadInit();

            // Modules start only after every data class above has loaded.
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
