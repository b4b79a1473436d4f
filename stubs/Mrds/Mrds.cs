// Stand-ins for MRDS (CCR without threads, DSS with the host's part), W3C.Soap and NormeNo.Proxy with its program and camera.
using System.Reflection;
using Microsoft.Ccr.Core;
using Microsoft.Dss.Core;
using Microsoft.Dss.Core.Attributes;
using Microsoft.Dss.ServiceModel.Dssp;
using W3C.Soap;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("GetVariableExample.Tests")]

namespace Microsoft.Ccr.Core
{
    /// <summary>
    /// Ports deliver messages synchronously. Post queues a message and, while the receiver is
    /// active, runs its handler on the caller's stack until the queue is empty or a one-shot
    /// receiver has taken its message. Create instantiates a service, activates each of its
    /// [ServicePort] fields persistently, and routes every operation to the [ServiceHandler]
    /// methods whose first parameter has the operation's exact type. Step advances iterators by
    /// chaining itself onto each yielded port's handler. Drop deactivates the activated ports, so
    /// later posts stay queued. Capture runs the programs registered through SetCapture and posts
    /// UpdateFrame to their subscribers.
    /// </summary>
    public delegate void Handler<T>(T message);

    public delegate IEnumerator<ITask> IteratorHandler();

    public interface ITask { }

    // a port's one receiver: Arbiter sets it, Activate starts it; if it does not persist it takes one message
    public class Port : ITask
    {
        internal Queue<object> Messages = new Queue<object>();
        internal Handler<object> Handler;
        internal bool Persist;
        internal bool Active;

        internal ITask Receive(bool persist, Handler<object> handler)
        {
            Persist = persist;
            Handler = handler;
            return this;
        }

        /// <summary>
        /// In CCR a posted message is dispatched as a task on a dispatcher thread, but here the
        /// handler runs inside Post, so a reply posted by that handler is already queued when Post
        /// returns.
        /// </summary>
        internal void Post(object item)
        {
            Messages.Enqueue(item);
            Activate(Active);
        }

        internal void Activate(bool active)
        {
            Active = active;
            while (Active && Messages.Count > 0)
            {
                Active = Persist;
                Handler(Messages.Dequeue());
            }
        }
    }

    public class Port<T> : Port
    {
        public void Post(T item)
        {
            base.Post(item);
        }
    }

    public class PortSet<T0, T1> : Port<T0>
    {
        public void Post(T1 item)
        {
            base.Post(item);
        }
    }

    public class PortSet<T0, T1, T2> : PortSet<T0, T1>
    {
        public void Post(T2 item)
        {
            base.Post((object)item);
        }
    }

    public static class Arbiter
    {
        public static ITask Receive<T>(bool persist, Port<T> port, Handler<T> handler)
        {
            return port.Receive(persist, delegate(object message)
            {
                handler((T)message);
            });
        }

        public static ITask Choice<T0, T1>(PortSet<T0, T1> portSet, Handler<T0> handler0, Handler<T1> handler1)
        {
            return portSet.Receive(false, delegate(object message)
            {
                if (message is T0)
                {
                    handler0((T0)message);
                }
                else
                {
                    handler1((T1)message);
                }
            });
        }
    }
}

namespace W3C.Soap
{
    public class Fault { }
}

namespace Microsoft.Dss.Core
{
    public enum LogGroups { Console }
}

namespace Microsoft.Dss.Core.DsspHttp
{
    // gives the service's types this namespace
    internal class DsspHttp { }
}

namespace Microsoft.Dss.Core.Attributes
{
    public enum ServiceHandlerBehavior { Exclusive }

    public enum PartnerCreationPolicy { CreateAlways }

    public class ContractAttribute : Attribute
    {
        public string Identifier;

        public ContractAttribute(string identifier)
        {
            Identifier = identifier;
        }
    }

    public class DataContractAttribute : Attribute { }

    public class ServiceHandlerAttribute : Attribute
    {
        public ServiceHandlerAttribute(ServiceHandlerBehavior behavior) { }
    }

    public class ServicePortAttribute : Attribute
    {
        public bool AllowMultipleInstances;

        public ServicePortAttribute(string path) { }
    }

    public class PartnerAttribute : Attribute
    {
        public string Contract;
        public PartnerCreationPolicy CreationPolicy;

        public PartnerAttribute(string name) { }
    }
}

namespace Microsoft.Dss.ServiceModel.Dssp
{
    public class GetRequestType { }

    public class LookupRequestType { }

    public class DropRequestType { }

    public class DefaultDropResponseType { }

    public class LookupResponse
    {
        public string Contract;
    }

    public class DsspServiceCreationPort { }

    public class DsspOperation<TBody, TResponse> where TResponse : new()
    {
        public TBody Body;
        public TResponse ResponsePort = new TResponse();
    }

    public class Get<TBody, TResponse> : DsspOperation<TBody, TResponse> where TResponse : new()
    {
        public Get() { }

        public Get(TBody body)
        {
            Body = body;
        }

        public Get(TBody body, TResponse responsePort)
        {
            Body = body;
            ResponsePort = responsePort;
        }
    }

    public class DsspDefaultLookup : DsspOperation<LookupRequestType, PortSet<LookupResponse, Fault>>
    {
        public DsspDefaultLookup() { }

        public DsspDefaultLookup(LookupRequestType body)
        {
            Body = body;
        }
    }

    public class DsspDefaultDrop : DsspOperation<DropRequestType, PortSet<DefaultDropResponseType, Fault>>
    {
        public DsspDefaultDrop() { }

        public DsspDefaultDrop(DropRequestType body)
        {
            Body = body;
        }
    }
}

namespace Microsoft.Dss.ServiceModel.DsspServiceBase
{
    public abstract class DsspServiceBase
    {
        List<Port> _activated = new List<Port>();

        protected DsspServiceBase(DsspServiceCreationPort creationPort) { }

        // the host's part: creates and starts a service and gives its main port, activated first
        public static Port Create(Type service)
        {
            DsspServiceBase instance = (DsspServiceBase)Activator.CreateInstance(service, new DsspServiceCreationPort());
            instance.Start();
            return instance._activated[0];
        }

        protected virtual void Start()
        {
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (field.IsDefined(typeof(ServicePortAttribute), false))
                {
                    Activate(((Port)field.GetValue(this)).Receive(true, Handle));
                }
            }
        }

        void Handle(object operation)
        {
            if (operation is DsspDefaultLookup)
            {
                LookupResponse response = new LookupResponse();
                response.Contract = ((ContractAttribute)GetType().GetCustomAttributes(typeof(ContractAttribute), false)[0]).Identifier;
                ((DsspDefaultLookup)operation).ResponsePort.Post(response);
            }
            if (operation is DsspDefaultDrop)
            {
                ((DsspDefaultDrop)operation).ResponsePort.Post(new DefaultDropResponseType());
                foreach (Port port in _activated)
                {
                    port.Active = false;
                }
            }
            foreach (MethodInfo method in GetType().GetMethods())
            {
                if (method.IsDefined(typeof(ServiceHandlerAttribute), true) && method.GetParameters()[0].ParameterType == operation.GetType())
                {
                    Step((IEnumerator<ITask>)method.Invoke(this, new object[] { operation }));
                }
            }
        }

        protected void Activate(ITask task)
        {
            _activated.Add((Port)task);
            ((Port)task).Activate(true);
        }

        protected void SpawnIterator(IteratorHandler handler)
        {
            Step(handler());
        }

        void Step(IEnumerator<ITask> iterator)
        {
            if (iterator.MoveNext())
            {
                Port task = (Port)iterator.Current;
                task.Handler += delegate
                {
                    Step(iterator);
                };
                task.Activate(true);
            }
        }

        protected void LogError(LogGroups group, string message, Fault fault)
        {
            Console.WriteLine(message);
        }
    }
}

namespace NormeNo.Proxy
{
    public sealed class Contract
    {
        public const string Identifier = "http://www.normeno.com/2008/12/normeno.html";
    }

    public class UpdateFrame { }

    public class SetCaptureRequest
    {
        public bool captureImage;
        public bool captureVariable;
        public string Hostname;
        public int Port;
    }

    public class ExecuteProgramRequest
    {
        public string Source;
    }

    public class QueryVariablesRequest
    {
        public List<string> _names;
    }

    public class QueryVariablesResponse
    {
        public List<string> _values = new List<string>();
    }

    public class InterfaceOperations : Port<UpdateFrame>
    {
        static List<InterfaceOperations> _connected = new List<InterfaceOperations>();
        List<InterfaceOperations> _subscribers = new List<InterfaceOperations>();
        string _source = "";
        Dictionary<string, string> _variables = new Dictionary<string, string>();

        public void Subscribe(InterfaceOperations notify)
        {
            _subscribers.Add(notify);
        }

        public void SetCapture(SetCaptureRequest request)
        {
            _connected.Add(this);
        }

        public void ExecuteProgram(ExecuteProgramRequest request)
        {
            _source = request.Source;
        }

        public PortSet<QueryVariablesResponse, Fault> QueryVariables(QueryVariablesRequest request)
        {
            PortSet<QueryVariablesResponse, Fault> response = new PortSet<QueryVariablesResponse, Fault>();
            QueryVariablesResponse values = new QueryVariablesResponse();
            foreach (string name in request._names)
            {
                if (!_variables.ContainsKey(name))
                {
                    response.Post(new Fault());
                    return response;
                }
                values._values.Add(_variables[name]);
            }
            response.Post(values);
            return response;
        }

        // the camera: takes a grey frame [y, x] and runs each connected partner's program on it
        public static void Capture(int[,] image)
        {
            long i = 0, x = 0, y = 0, count = 0;
            foreach (int pixel in image)
            {
                if (pixel != 0)
                {
                    x += i % image.GetLength(1);
                    y += i / image.GetLength(1);
                    count++;
                }
                i++;
            }
            foreach (InterfaceOperations partner in _connected)
            {
                partner._variables.Clear();
                if (count > 0 && partner._source.Contains("<Center_of_Gravity>"))
                {
                    partner._variables["COG_X"] = (x / count).ToString();
                    partner._variables["COG_Y"] = (y / count).ToString();
                }
                foreach (InterfaceOperations subscriber in partner._subscribers)
                {
                    subscriber.Post(new UpdateFrame());
                }
            }
        }
    }
}
