/*
 * Declares a container contract whose registration methods return the container, so calls can be
 * chained. Its resolve methods look objects up by type, by type and name, or by generic type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace TALTALOR.Common.Ioc
{
    public interface IContainer
    {
        IContainer RegisterType(Type registeredType, Type mappedToType);

        IContainer RegisterType(Type registeredType);

        IContainer RegisterInstance<From, To>() where To : From;

        IContainer RegisterInstance(Type registeredType, object obj);

        IContainer RegisterInstance(Type registeredType, object instance, string name);

        IContainer RegisterType<From, To>() where To : From;

        IContainer RegisterAssembliesType<T>(Assembly[] assemblies);

        object Resolve(Type type);

        object Resolve(Type type, string name);

        T Resolve<T>();

        /// <summary>
        /// Each key in paras names a constructor parameter, and its value is passed for that
        /// parameter.
        /// </summary>
        T Resolve<T>(IDictionary<string, object> paras);
    }
}
