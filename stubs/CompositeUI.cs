// Stand-in for Microsoft's Composite UI Application Block (CAB) and its ObjectBuilder, which are not
// to be had here. It holds only what the panel, its module, the stand-in shell and the other
// stand-ins call: a work item with its services, smart parts, event topics and workspaces, and a
// small builder that fills [CreateNew] and [ServiceDependency] the way the panel expects of CAB's.
namespace Microsoft.Practices.ObjectBuilder
{
    using System;

    /// <summary>
    /// Marks a property that the builder fills with a new instance of its type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CreateNewAttribute : Attribute
    {
    }
}

namespace Microsoft.Practices.CompositeUI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Microsoft.Practices.CompositeUI.EventBroker;
    using Microsoft.Practices.CompositeUI.SmartParts;
    using Microsoft.Practices.ObjectBuilder;

    /// <summary>
    /// Marks a property that the builder fills from the work item: the work item itself or a
    /// registered service.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ServiceDependencyAttribute : Attribute
    {
    }

    /// <summary>
    /// A module's start: the shell creates the module class and calls Load.
    /// </summary>
    public abstract class ModuleInit
    {
        public virtual void Load()
        {
        }
    }

    public class WorkItem
    {
        public WorkItem()
        {
            this.Services = new ServiceCollection();
            this.SmartParts = new SmartPartCollection(this);
            this.EventTopics = new EventTopicCollection();
            this.Workspaces = new WorkspaceCollection();
        }

        public ServiceCollection Services { get; private set; }

        public SmartPartCollection SmartParts { get; private set; }

        public EventTopicCollection EventTopics { get; private set; }

        public WorkspaceCollection Workspaces { get; private set; }

        /// <summary>
        /// Builds an object: the constructor with the most parameters is called, a WorkItem
        /// parameter gets this work item, [CreateNew] properties get a new built instance and
        /// [ServiceDependency] properties get this work item or a registered service.
        /// </summary>
        internal object BuildNew(Type type)
        {
            ConstructorInfo constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            object built = constructor.Invoke(constructor.GetParameters().Select(p => this.Resolve(p.ParameterType)).ToArray());
            foreach (PropertyInfo property in type.GetProperties())
            {
                if (Attribute.IsDefined(property, typeof(CreateNewAttribute)))
                {
                    property.SetValue(built, this.BuildNew(property.PropertyType));
                }
                else if (Attribute.IsDefined(property, typeof(ServiceDependencyAttribute)))
                {
                    property.SetValue(built, this.Resolve(property.PropertyType));
                }
            }

            return built;
        }

        private object Resolve(Type type)
        {
            return type.IsInstanceOfType(this) ? this : this.Services.Get(type);
        }
    }

    public class ServiceCollection
    {
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public void Add<TService>(TService service)
        {
            this._services[typeof(TService)] = service;
        }

        /// <summary>
        /// The service registered under that type, or null.
        /// </summary>
        public TService Get<TService>()
        {
            return (TService)this.Get(typeof(TService));
        }

        public object Get(Type serviceType)
        {
            object service;
            return this._services.TryGetValue(serviceType, out service) ? service : null;
        }
    }

    public class SmartPartCollection
    {
        private readonly Dictionary<string, object> _parts = new Dictionary<string, object>();
        private readonly WorkItem _workItem;

        internal SmartPartCollection(WorkItem workItem)
        {
            this._workItem = workItem;
        }

        /// <summary>
        /// Builds a new part through the work item and keeps it under the id.
        /// </summary>
        public TSmartPart AddNew<TSmartPart>(string id)
        {
            var part = (TSmartPart)this._workItem.BuildNew(typeof(TSmartPart));
            this._parts.Add(id, part);
            return part;
        }

        public object Get(string id)
        {
            object part;
            return this._parts.TryGetValue(id, out part) ? part : null;
        }

        public void Remove(object smartPart)
        {
            foreach (string id in this._parts.Where(p => p.Value == smartPart).Select(p => p.Key).ToList())
            {
                this._parts.Remove(id);
            }
        }
    }

    public class EventTopicCollection
    {
        private readonly Dictionary<string, EventTopic> _topics = new Dictionary<string, EventTopic>();

        /// <summary>
        /// The topic of that name; it is created on first use.
        /// </summary>
        public EventTopic this[string name]
        {
            get
            {
                EventTopic topic;
                if (!this._topics.TryGetValue(name, out topic))
                {
                    topic = new EventTopic();
                    this._topics.Add(name, topic);
                }

                return topic;
            }
        }
    }

    public class EventTopic
    {
        private readonly List<EventHandler> _handlers = new List<EventHandler>();

        public void AddSubscription(EventHandler handler)
        {
            this._handlers.Add(handler);
        }

        /// <summary>
        /// Hands the args to every handler subscribed to this topic.
        /// </summary>
        public void Fire(object sender, EventArgs e, WorkItem workItem, PublicationScope scope)
        {
            foreach (EventHandler handler in this._handlers)
            {
                handler(sender, e);
            }
        }
    }

    public class WorkspaceCollection
    {
        private readonly Dictionary<string, IWorkspace> _workspaces = new Dictionary<string, IWorkspace>();

        public IWorkspace this[string name]
        {
            get { return this._workspaces[name]; }
        }

        public void Add(IWorkspace workspace, string name)
        {
            this._workspaces.Add(name, workspace);
        }
    }
}

namespace Microsoft.Practices.CompositeUI.EventBroker
{
    public enum PublicationScope
    {
        Global
    }
}

namespace Microsoft.Practices.CompositeUI.SmartParts
{
    using System;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SmartPartAttribute : Attribute
    {
    }

    /// <summary>
    /// How a workspace is to show a part.
    /// </summary>
    public interface ISmartPartInfo
    {
    }

    public interface ISmartPartInfoProvider
    {
        ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType);
    }

    public interface IWorkspace
    {
        void Show(object smartPart);
    }
}
