/*
 * Maps a service name, compared after ToUpper, to a new task service: MAIN_TASK and NULL each give
 * a fresh instance on every call, and any other name gives null.
 */
using Core.Task;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Task
{
    public class InitialTaskContext
    {
        public ITaskService Lookup(string jndiName)
        {
            if (jndiName.ToUpper().Equals("MAIN_TASK"))
            {
                return new Services.MainTaskService();
            }
            else if(jndiName.ToUpper().Equals("NULL"))
            {
                return new Services.NullTaskService();
            }

            return null;
        }
    }
}
