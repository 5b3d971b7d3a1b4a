/*
 * Static entry point that resolves task services by name. It checks the shared cache first,
 * otherwise asks a new InitialTaskContext, and caches whatever that context returns.
 */
using Task;

namespace Core.Task
{
    public class TaskLocator
    {
        public const string SERVICE_MAIN_TASK = "MAIN_TASK";
        public const string SERVICE_NULL = "NULL";

        private static readonly TaskCache _cache;


        static TaskLocator()
        {
            _cache = new TaskCache();
        }

        /// <summary>
        ///     获取Task
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public static ITaskService GetService(string serviceName)
        {
            // When a name is not found, it is replaced with SERVICE_NULL and the lookup repeats,
            // so callers receive that service rather than null.
            while (true)
            {
                //先匹配缓存，再匹配本地
                var service = _cache.GetService(serviceName);
                if (service != null) return service;
                // A fresh context is created on each cache miss.
                var context = new InitialTaskContext();
                service = context.Lookup(serviceName);

                //是否在数据表中找到指定的service
                if (service != null)
                {
                    _cache.AddService(service); //加入缓存
                    return service;
                }

                //没有找到指定的 service则 返回空任务管理器
                serviceName = SERVICE_NULL;
            }
        }
    }
}
