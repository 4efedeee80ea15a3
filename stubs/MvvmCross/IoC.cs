// Stand-in for the MvvmCross package: the IoC container with singletons, lazy singletons,
// per-resolve types and constructor injection.
namespace MvvmCross.IoC
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.ExceptionServices;

    public interface IMvxIoCProvider
    {
        void RegisterSingleton<TInterface>(TInterface instance);

        void RegisterSingleton<TInterface>(Func<TInterface> factory);

        void LazyConstructAndRegisterSingleton<TInterface, TType>() where TType : TInterface;

        void ConstructAndRegisterSingleton<TInterface, TType>() where TType : TInterface;

        void RegisterType<TInterface, TType>() where TType : TInterface;

        T Resolve<T>() where T : class;

        object Resolve(Type type);

        bool CanResolve<T>();

        bool CanResolve(Type type);

        T IoCConstruct<T>();

        object IoCConstruct(Type type);
    }

    public class MvxIoCProvider : IMvxIoCProvider
    {
        private readonly object sync = new object();
        private readonly Dictionary<Type, Func<object>> resolvers = new Dictionary<Type, Func<object>>();

        /// <summary>
        /// Creates a fresh, empty container and makes it Mvx.IoCProvider.
        /// </summary>
        public static IMvxIoCProvider Initialize()
        {
            var provider = new MvxIoCProvider();
            Mvx.IoCProvider = provider;
            return provider;
        }

        public void RegisterSingleton<TInterface>(TInterface instance)
        {
            this.Register(typeof(TInterface), () => instance);
        }

        public void RegisterSingleton<TInterface>(Func<TInterface> factory)
        {
            // Built on first resolve, then kept. The entry's own lock, not the container's, is held
            // while building, so the factory may resolve other types.
            var gate = new object();
            var built = false;
            object instance = null;
            this.Register(typeof(TInterface), () =>
            {
                lock (gate)
                {
                    if (!built)
                    {
                        instance = factory();
                        built = true;
                    }

                    return instance;
                }
            });
        }

        public void LazyConstructAndRegisterSingleton<TInterface, TType>() where TType : TInterface
        {
            this.RegisterSingleton<TInterface>(() => this.IoCConstruct<TType>());
        }

        public void ConstructAndRegisterSingleton<TInterface, TType>() where TType : TInterface
        {
            this.RegisterSingleton<TInterface>(this.IoCConstruct<TType>());
        }

        public void RegisterType<TInterface, TType>() where TType : TInterface
        {
            this.Register(typeof(TInterface), () => this.IoCConstruct(typeof(TType)));
        }

        public T Resolve<T>() where T : class
        {
            return (T)this.Resolve(typeof(T));
        }

        public object Resolve(Type type)
        {
            Func<object> resolver;
            lock (this.sync)
            {
                if (!this.resolvers.TryGetValue(type, out resolver))
                {
                    throw new InvalidOperationException($"MvxIoCProvider: nothing is registered for {type.FullName}");
                }
            }

            return resolver();
        }

        public bool CanResolve<T>()
        {
            return this.CanResolve(typeof(T));
        }

        public bool CanResolve(Type type)
        {
            lock (this.sync)
            {
                return this.resolvers.ContainsKey(type);
            }
        }

        public T IoCConstruct<T>()
        {
            return (T)this.IoCConstruct(typeof(T));
        }

        /// <summary>
        /// Calls the public constructor with the most parameters, resolving each parameter.
        /// </summary>
        public object IoCConstruct(Type type)
        {
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            if (constructor == null)
            {
                throw new InvalidOperationException($"MvxIoCProvider: {type.FullName} has no public constructor");
            }

            var arguments = constructor.GetParameters().Select(p => this.Resolve(p.ParameterType)).ToArray();
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException exception) when (exception.InnerException != null)
            {
                // Let callers see the constructor's own exception.
                ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                throw;
            }
        }

        private void Register(Type type, Func<object> resolver)
        {
            lock (this.sync)
            {
                this.resolvers[type] = resolver;
            }
        }
    }
}
