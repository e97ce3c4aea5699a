/*
 * Implements the container contract as one shared object that passes each registration and lookup
 * to a single Unity container. Instance creates it lazily under a lock. The constructor registers
 * the wrapper itself as IContainer, so anything resolved that depends on IContainer receives this
 * same object. Registration methods return this for chaining.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Unity;
using Unity.Resolution;

namespace TALTALOR.Common.Ioc
{
    public class IocContainer : IContainer
    {
        private readonly IUnityContainer _unityContainer;

        private static IContainer _container;
        private readonly static object _locker = new object();

        public static IContainer Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists; the inner check stops
                // two threads that both saw null from creating two containers.
                if (_container == null)
                {
                    lock (_locker)
                    {
                        if (_container == null)
                        {
                            _container = new IocContainer();
                        }
                    }
                }

                return _container;
            }
        }

        private IocContainer()
        {
            _unityContainer = new UnityContainer();
            _unityContainer.RegisterInstance<IContainer>(this);
        }

        /// <summary>
        /// 使用反射自动注册程序集
        /// </summary>
        public IContainer RegisterAssembliesType<T>(Assembly[] assemblies)
        {
            // Registers each non-abstract type in the assemblies that is assignable to T, T
            // included if it is concrete, as itself, without mapping any interface to it.
            Array.ForEach(assemblies.SelectMany(x => x.GetTypes()
                .Where(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract)).ToArray(),
                y => _unityContainer.RegisterType(y));

            return this;
        }

        public IContainer RegisterInstance<From, To>() where To : From
        {
            // No object is passed in here: Unity builds one To on the first resolve of From and
            // returns that same object afterwards.
            _unityContainer.RegisterSingleton<From, To>();
            return this;
        }

        public IContainer RegisterType(Type registeredType, Type mappedToType)
        {
            _unityContainer.RegisterType(registeredType, mappedToType);
            return this;
        }

        public IContainer RegisterType<From, To>() where To : From
        {
            _unityContainer.RegisterType<From, To>();
            return this;
        }

        public object Resolve(Type type)
        {
            return _unityContainer.Resolve(type);
        }

        public T Resolve<T>()
        {
            return _unityContainer.Resolve<T>();
        }

        public object Resolve(Type type, string name)
        {
            return _unityContainer.Resolve(type, name);
        }

        public IContainer RegisterInstance(Type registeredType, object obj)
        {
            _unityContainer.RegisterInstance(registeredType, obj);
            return this;
        }

        public T Resolve<T>(IDictionary<string, object> parameterList)
        {
            var parameters = new ParameterOverrides();
            foreach (KeyValuePair<string, object> param in parameterList)
            {
                parameters.Add(param.Key, param.Value);
            }
            // OnType<T> limits the overrides to T's own constructor, so dependencies built deeper
            // keep their normal values; for example, {"name": "x"} sets only T's parameter called
            // name.
            return _unityContainer.Resolve<T>(parameters.OnType<T>());
        }

        public IContainer RegisterInstance(Type registeredType, object instance, string name)
        {
            // Unity takes the name before the instance, the reverse of this method's parameter
            // order.
            _unityContainer.RegisterInstance(registeredType, name, instance);
            return this;
        }

        public IContainer RegisterType(Type registeredType)
        {
            _unityContainer.RegisterType(registeredType);
            return this;
        }
    }
}
