/*
 * Android application class that, at process start, names the Akavache store, starts
 * current-activity tracking, builds the Autofac container and then loads the saved theme id.
 * Container must exist before ConfigureTheming resolves the settings repository. View models,
 * caches, repositories and indexers come from that static Container. Analytics, crash reporting,
 * ads and billing are shared single instances, and everything else gets a new instance per
 * resolve. Indexers are looked up by enum value through a registered Func that reads the
 * TypeAttribute on that value.
 */
using Android.App;
using Android.Runtime;
using Autofac;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ShrimpleSearch.Caches;
using ShrimpleSearch.Caches.Contracts;
using ShrimpleSearch.Common.Constants;
using ShrimpleSearch.Repositories;
using ShrimpleSearch.Repositories.Contracts;
using Sweater.Core.Attributes;
using Sweater.Core.Clients;
using Sweater.Core.Clients.Contracts;
using Sweater.Core.Extensions;
using Sweater.Core.Indexers.Contracts;
using Sweater.Core.Services;
using Sweater.Core.Services.Contracts;
using Plugin.CurrentActivity;
using ShrimpleSearch.Search.ViewModels;
using Akavache;
using Akavache.Sqlite3;
using ShrimpleSearch.Settings.ViewModels;
using ShrimpleSearch.Services;
using ShrimpleSearch.Services.Contracts;
using Plugin.InAppBilling;

namespace ShrimpleSearch
{
    [Preserve]
    public static class LinkerPreserve
    {
        static LinkerPreserve()
        {
            // this will make the linker to include the following assemblies & other config
            throw new Exception(typeof(SQLitePersistentBlobCache).FullName);
        }
    }

    /// <summary>
    /// Empty marker attribute applied to LinkerPreserve and App; it carries no data.
    /// </summary>
    public class  PreserveAttribute : System.Attribute
    {
    }

    [Preserve]
    [Application]
    public class App : Application
    {
        /// <summary>
        /// Assigned once at the end of InitIoC; it is null until OnCreate has run, so resolving
        /// earlier throws NullReferenceException.
        /// </summary>
        public static IContainer Container { get; private set; }

        /// <summary>
        /// Written by ConfigureTheming during OnCreate; code reading it before then sees the
        /// default 0.
        /// </summary>
        public static int ThemeId { get; set; }

        /// <summary>
        /// Used when the Android runtime wraps an existing Java object; the handle and its
        /// ownership pass straight to the base class.
        /// </summary>
        protected App(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public App()
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();

            // Set before anything touches BlobCache so Akavache keeps its data under the
            // configured application name.
            BlobCache.ApplicationName = Config.AkavacheApplicationName;

            CrossCurrentActivity.Current.Init(this);

            // InitIoC must run before ConfigureTheming, which resolves from Container.
            InitIoC();
            ConfigureTheming();
        }

        private static void ConfigureTheming()
        {
            var userSettingsRepository = Container.Resolve<IUserSettingsRepository>();

            // Runs the async load on the thread pool and blocks until it finishes, so ThemeId is
            // set before OnCreate returns. Awaiting on the calling context and then calling Wait
            // could deadlock. A failed load surfaces here as an AggregateException.
            Task.Run(async () =>
            {
                var userSettings = await userSettingsRepository.GetUserSettings();
                ThemeId = userSettings.ThemeId;
            }).Wait();
        }
        
        private static void InitIoC()
        {
            var builder = new ContainerBuilder();

            // The factory lambdas let configuration values be passed alongside resolved services.
            // With no lifetime given, each resolve builds a new view model.
            builder.Register(context =>
                    new SearchActivityViewModel(context.Resolve<ICachedIndexerQueryService>(),
                        context.Resolve<IUserSettingsRepository>(), context.Resolve<IAnalyticsService>(),
                        context.Resolve<ICrashlyticsService>(), context.Resolve<IBillingService>(),
                        context.Resolve<IAdMobService>(), context.Resolve<ILogService<SearchActivityViewModel>>()))
                .AsSelf();

            builder.Register(context =>
                    new SettingsActivityViewModel(context.Resolve<IUserSettingsRepository>(),
                        context.Resolve<ILocalMachineCache>(), context.Resolve<IAnalyticsService>(),
                        context.Resolve<ICrashlyticsService>(), context.Resolve<IBillingService>(),
                        context.Resolve<ILogService<SettingsActivityViewModel>>(), context.Resolve<IAdMobService>(),
                        context.Resolve<ICachedIndexerQueryService>(), Config.ThemeOptions,
                        Config.DefaultThemeResourceId, Config.DefaultUserSettings.CacheTimespanMinutes,
                        Config.AkavacheQueryCacheKey))
                .AsSelf();

            builder.RegisterType<LocalMachineCache>().As<ILocalMachineCache>();
            builder.RegisterType<UserAccountCache>().As<IUserAccountCache>();

            builder.Register(context =>
                    new UserSettingsRepository(context.Resolve<IUserAccountCache>(),
                        Config.DefaultUserSettings, Config.AkavacheUserSettingsKey))
                .As<IUserSettingsRepository>();

            // Open generic mapping, so resolving ILogService<SearchActivityViewModel> yields
            // LogService<SearchActivityViewModel>.
            builder.RegisterGeneric(typeof(LogService<>)).As(typeof(ILogService<>));
            builder.RegisterType<IndexerQueryService>().As<IIndexerQueryService>();

            // Wraps the plain query service with the local cache. It uses the same
            // AkavacheQueryCacheKey that SettingsActivityViewModel receives, so both work on one
            // cached entry.
            builder.Register(context => new CachedIndexerQueryService(context.Resolve<IIndexerQueryService>(),
                    context.Resolve<ILocalMachineCache>(), context.Resolve<IUserSettingsRepository>(),
                    Config.AkavacheQueryCacheKey))
                .As<ICachedIndexerQueryService>();

            builder.Register(context => new FirebaseAnalyticsService(Application.Context))
                .As<IFirebaseAnalyticsService>().SingleInstance();

            builder.RegisterType<AnalyticsService>().As<IAnalyticsService>().SingleInstance();

            builder.Register(context => new CrashlyticsService(Application.Context)).As<ICrashlyticsService>()
                .SingleInstance();

            builder.Register(context => new AdMobService(Application.Context)).As<IAdMobService>()
                .SingleInstance();

            // Runs on first resolve only. When billing is unsupported, the NotSupportedException
            // reaches callers wrapped in Autofac's DependencyResolutionException, so resolving
            // either view model also fails.
            builder.Register(context =>
                {
                    if (!CrossInAppBilling.IsSupported)
                    {
                        throw new NotSupportedException("CrossInAppBilling is not supported on this platform.");
                    }

                    return new BillingService(CrossInAppBilling.Current,
                        context.Resolve<ILogService<BillingService>>());
                })
                .As<IBillingService>()
                .SingleInstance();

            builder.RegisterType<HttpClientWrapper>().As<IHttpClient>();

            // Registered as their own types so the indexer Func can resolve them by the concrete
            // type named in TypeAttribute.
            builder.RegisterType<Sweater.Core.Indexers.Public.ThePirateBay.ThePirateBay>().AsSelf();
            builder.RegisterType<Sweater.Core.Indexers.Public.LeetX.LeetX>().AsSelf();
            builder.RegisterType<Sweater.Core.Indexers.Public.Rarbg.Rarbg>().AsSelf();
            builder.RegisterType<Sweater.Core.Indexers.Public.Zooqle.Zooqle>().AsSelf();
            builder.RegisterType<Sweater.Core.Indexers.Public.Nyaa.Nyaa>().AsSelf();
            builder.RegisterType<Sweater.Core.Indexers.Public.LimeTorrents.LimeTorrents>().AsSelf();

            // Each settings object is registered under its own type, so any constructor parameter
            // of that type receives this instance.
            builder.RegisterInstance(Config.ThePirateBay);
            builder.RegisterInstance(Config.LeetX);
            builder.RegisterInstance(Config.Rarbg);
            builder.RegisterInstance(Config.ZooqleSettings);
            builder.RegisterInstance(Config.NyaaSettings);
            builder.RegisterInstance(Config.LimeTorrents);

            // For example, an Indexer value whose TypeAttribute names LeetX resolves the LeetX
            // registration. A missing attribute or a failed resolve is reported as
            // KeyNotFoundException naming the indexer. A resolved type that is not an IIndexer
            // gives null.
            builder.RegisterInstance<Func<Sweater.Core.Constants.Indexer, IIndexer>>(indexer =>
            {
                try
                {
                    var type = ((Enum)indexer).GetAttribute<TypeAttribute>().Type;
                    // Uses the static Container, not the registration context, so this works only
                    // after Build has assigned Container.
                    return Container.Resolve(type) as IIndexer;
                }
                catch (Exception)
                {
                    throw new KeyNotFoundException($"Indexer is not registered: {indexer}");
                }
            });

            // All registrations must come before Build; later ones would not reach this container.
            Container = builder.Build();
        }
    }
}
