/*
 * Registers the SQL Server implementations of the controls' services in an IPcContainer. Most
 * lines map an interface to a SQL-specific class. Registrations without a lifetime manager get the
 * container's default lifetime, while those given a ContainerControlledLifetimeManager share one
 * instance for the container's life. Two interfaces each get two named implementations, one for
 * plain database files and one for backup files. The method finishes by registering fixed
 * instances, the help provider and a logging extension.
 */
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Controls;
using Valnenix.Data;
using Valnenix.Data.MsDbBakFile;
using Valnenix.Data.MsDbFile;
using Valnenix.Data.MsSql;
using Valnenix.Data.Sql;
using Valnenix.Diagnostics.Extensions;
using Valnenix.Help.HelpProvider;
using Valnenix.Logging;
using Valnenix.PowerControls.Controls;
using Valnenix.PowerControls.IocTools.DependencyInjection;
using Valnenix.PowerControls.Sql.ProcessManager;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.SQL;
using Valnenix.PowerControls.Types.SQL.DbFile;
using Valnenix.PowerControls.Sql.Properties;
using Unity;
using Unity.Injection;
using Unity.Lifetime;

namespace Valnenix.PowerControls.Sql
{
    public class DependencyRegistration
    {
        public static void RegisterInContainer(IPcContainer container)
        {
            container.RegisterType<IDbVersionInformationProvider, SqlServerVersionInformationProvider>();
            container.RegisterType<IDbExecutor, DbExecutor>();
            container.RegisterType<IDbConnectionManager, OpenCloseConnectionManager>();
            container.RegisterType<IDbConnectionProvider, SqlServerConnectionProvider>();
            container.RegisterType<IProvidersFactory, SqlServerProvidersFactory>();
            container.RegisterType<IDbConnectionChecker, SqlServerConnectionChecker>();
            // ContainerControlledLifetimeManager makes every resolve return the same image index
            // provider instance, so all controls share one set of image indexes.
            container.RegisterType<IImageListIndexProvider, SqlImageListIndexProvider>(new ContainerControlledLifetimeManager());
            container.RegisterType<IListProviderFactory, ListProviderFactory>(new ContainerControlledLifetimeManager());
            container.RegisterType<ITreeControlsFactory, TreeControlsFactory>();
            container.RegisterType<IMessageBoxProvider, MessageBoxProvider>();
            container.RegisterType<IClientIdProvider, SqlClientIdProvider>();
            container.RegisterType<ILicensingService, SqlLicensingService>();
            container.RegisterType<ICellFormatProvider, SqlListFormatProvider>();
            container.RegisterType<IConnectionKeyGenerator, ConnectionKeyGenerator>();
            container.RegisterType<IInstanceKeyGenerator, InstanceKeyGenerator>();
            container.RegisterType<IDependencyRegistrator, DependencyRegistrator>();
            // Both openers share one interface, so the name strings are the only way to tell them
            // apart, and a consumer must resolve by exactly this name.
            container.RegisterType<IMsDbFileConnectionOpener, MsDbFileConnectionOpener>("MsDbFileConnectionOpener");
            container.RegisterType<IMsDbFileConnectionOpener, MsDbBakFileConnectionOpener>("MsDbBakFileConnectionOpener");
            container.RegisterType<IMsDbFileConnectionStringValidator, MsDbFileConnectionStringValidator>();
            // Same pattern as the openers: a factory is chosen by the name
            // "MsDbFileDatabaseFactory" or "MsDbBakFileDatabaseFactory".
            container.RegisterType<IDbFileDatabaseFactory, MsDbFileDatabaseFactory>("MsDbFileDatabaseFactory");
            container.RegisterType<IDbFileDatabaseFactory, MsDbBakFileDatabaseFactory>("MsDbBakFileDatabaseFactory");
            container.RegisterType<IDbConnectionFactory, ProcessManager.DbConnectionFactory>();
            // One shared ConnectionsManager lets consumers see the same connections;
            // InstanceKeyGenerator looks data store keys up in it.
            container.RegisterType<IConnectionsManager, ConnectionsManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<IConnectionContainerProvider, ConnectionContainerProvider>();
            container.RegisterType<ILog, Logger>();
            container.RegisterInstance(new EvaluatorContainer(false));
            // Registering the container in itself lets resolved types take IPcContainer as a
            // constructor dependency.
            container.RegisterInstance(container);
            container.RegisterType<IMsDbFileInfoProvider, MsDbFileInfoProvider>();
            container.RegisterType<ILicenseInfoProvider, LicenseInfoProvider>();
            // The concrete DefaultLauncherProvider is registered as a singleton so the constructor
            // chosen for HtmlHelpProvider below can resolve it by type.
            container.RegisterType<DefaultLauncherProvider>(new ContainerControlledLifetimeManager());
            // InjectionConstructor picks the constructor that takes a DefaultLauncherProvider and
            // a string. The help subfolder string is expanded once, here, so later changes to its
            // tokens do not reach the help provider.
            container.RegisterType<Valnenix.Help.HelpProvider.IHelpProvider, HtmlHelpProvider>(new ContainerControlledLifetimeManager(),
                new InjectionConstructor(typeof(DefaultLauncherProvider), StringExpander.ExpandTokenisedString(Resources.STR_HELP_SUBFOLDER)));
            container.AddExtension(new LoggingExtension());
        }
    }
}
