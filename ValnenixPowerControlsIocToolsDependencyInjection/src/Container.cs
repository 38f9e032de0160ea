/*
 * Exposes one shared IPcContainer, wrapping a new UnityContainer built once in the static
 * constructor; the private constructor prevents instances.
 */
using Unity;

namespace Valnenix.PowerControls.IocTools.DependencyInjection
{
    public class Container
    {
        private static IPcContainer _container;

        public static IPcContainer Instance
        {
            get { return _container; }
        }

        static Container()
        {
            _container = new PcContainer(new UnityContainer());
        }

        private Container()
        {
        }
    }
}
