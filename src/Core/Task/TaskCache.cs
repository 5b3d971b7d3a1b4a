/*
 * Keeps the task services found so far so that later lookups by name return them without building
 * them again. The list only grows, and it holds one service per exact name.
 */
using System.Collections.Generic;

namespace Core.Task
{
    /// <summary>
    ///     Locator缓存
    /// </summary>
    public class TaskCache
    {
        private readonly List<ITaskService> services;

        public TaskCache()
        {
            services = new List<ITaskService>();
        }

        /// <summary>
        ///     匹配已有的服务
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public ITaskService GetService(string serviceName)
        {
            // This is a linear scan that compares names in upper case, so "main_task" matches a
            // service named MAIN_TASK; null means the service is not cached.
            foreach (var service in services)
                if (service.GetName().ToUpper().Equals(serviceName.ToUpper()))
                    return service;

            return null;
        }

        /// <summary>
        ///     加入缓存
        /// </summary>
        /// <param name="newService"></param>
        public void AddService(ITaskService newService)
        {
            // This duplicate check compares names exactly, with case, while GetService ignores
            // case.
            if (services.FindIndex(e => e.GetName().Equals(newService.GetName())) == -1)
                services.Add(newService);
        }
    }
}
