/*
 * Checks the container wrapper over a Unity container. Named registrations are kept apart from the
 * default one, and a child resolves what its parent registered while its own names stay hidden
 * from the parent. OrderedParametersResolver fills constructor parameters by position and leaves
 * the rest to the container.
 */
using System;
using Unity;
using Valnenix.PowerControls.IocTools.DependencyInjection;
using Xunit;

namespace Valnenix.Tests.IocTools
{
    public class ContainerTests
    {
        public interface IService { }
        public class Service : IService { }
        public class OtherService : IService { }

        /// <summary>
        /// Its constructor mixes a string and an int, which the container is not given, with a
        /// registered interface, to show which parameters come from the resolver.
        /// </summary>
        public class Consumer
        {
            public string Name { get; }
            public int Count { get; }
            public IService Service { get; }

            public Consumer(string name, int count, IService service)
            {
                Name = name;
                Count = count;
                Service = service;
            }
        }

        [Fact]
        public void NamedRegistrationsAreSeparate()
        {
            using (IPcContainer container = new PcContainer(new UnityContainer()))
            {
                container.RegisterType<IService, OtherService>("other");
                Assert.True(container.IsRegistered<IService>("other"));
                // A named registration does not add the default, unnamed one.
                Assert.False(container.IsRegistered<IService>());
                Assert.False(container.IsRegistered<IService>("missing"));
                Assert.IsType<OtherService>(container.Resolve<IService>("other"));
            }
        }

        [Fact]
        public void ChildContainerSeesParentRegistrationsButKeepsItsOwn()
        {
            using (IPcContainer parent = new PcContainer(new UnityContainer()))
            {
                parent.RegisterType<IService, Service>();
                IPcContainer child = parent.CreateChildContainer();
                child.RegisterType<IService, OtherService>("child");

                // Parent gives back the very wrapper the child was created from.
                Assert.Same(parent, child.Parent);
                Assert.IsType<Service>(child.Resolve<IService>());
                Assert.IsType<OtherService>(child.Resolve<IService>("child"));
                // The child's named registration stays out of the parent.
                Assert.False(parent.IsRegistered<IService>("child"));
            }
        }

        [Fact]
        public void OrderedParametersResolverSuppliesConstructorArgumentsByPosition()
        {
            using (IPcContainer container = new PcContainer(new UnityContainer()))
            {
                container.RegisterType<IService, Service>();
                var given = new OtherService();
                // Three values fill the three parameters in order, and the given instance replaces
                // the registered Service.
                var consumer = container.Resolve<Consumer>(new OrderedParametersResolver("first", 42, given));
                Assert.Equal("first", consumer.Name);
                Assert.Equal(42, consumer.Count);
                Assert.Same(given, consumer.Service);

                // Values run out after the second argument: the rest comes from the container.
                consumer = container.Resolve<Consumer>(new OrderedParametersResolver("second", 7));
                Assert.Equal("second", consumer.Name);
                Assert.IsType<Service>(consumer.Service);
            }
        }
    }
}
