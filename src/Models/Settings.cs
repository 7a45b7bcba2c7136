/*
 * Keeps the app's user, report-filter, default-picker, sync and offline settings in the
 * Plugin.Settings store reached through CrossSettings.Current, so they outlive the process. Each
 * property pairs a key string with a default: the getter calls GetValueOrDefault and returns the
 * default while the key is absent, and the setter calls AddOrUpdateValue. There is no cache, so a
 * write is seen by the next read anywhere. A few properties build on others: User and OrderSerie
 * reuse stored user fields, ClientSearchType falls back to DefaultClientSearchType, and LastUpdate
 * converts to Unix seconds. Clear empties the store.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace CRM.Models
{
    public static class Settings
    {
        #region Setting Constants
        /// <summary>
        /// Key strings are the names that values are saved under on the device. Changing one makes
        /// an existing install read the default and leaves the old value orphaned.
        /// </summary>
        private const string UserIdKey = "UserId";
        private const int UserIdDefault = 0;

        private const string UserNameKey = "UserName";
        private static readonly string UserNameDefault = string.Empty;

        private const string UserPassKey = "UserPass";
        private static readonly string UserPassDefault = string.Empty;

        /// <summary>
        /// The stored key is fio, not a name that matches the property; saved values live under
        /// that exact string.
        /// </summary>
        private const string UserPersonNameKey = "fio";
        private static readonly string UserPersonNameDefault = string.Empty;

        private const string UserEmailKey = "UserEmail";
        private static readonly string UserEmailDefault = string.Empty;

        private const string UserMegaIdKey = "UserMegaId";
        private static readonly string UserMegaIdDefault = string.Empty;

        private const string UserRoleIdKey = "UserRoleId";
        private static readonly string UserRoleIdDefault = string.Empty;

        private const string UserRoleNameKey = "UserRoleName";
        private static readonly string UserRoleNameDefault = string.Empty;

        private const string UserRegionIdKey = "UserRegionId";
        private const int UserRegionIdDefault = 0;

        private const string UserRegionNameKey = "UserRegionName";
        private static readonly string UserRegionNameDefault = string.Empty;

        /// <summary>
        /// The market keys are stored as UserMercadoId and UserMercadoName, even though the
        /// constants say Market.
        /// </summary>
        private const string UserMarketIdKey = "UserMercadoId";
        private const int UserMarketIdDefault = 0;

        private const string UserMarketNameKey = "UserMercadoName";
        private static readonly string UserMarketNameDefault = string.Empty;

        private const string FirstLoginKey = "FirstLogin";
        /// <summary>
        /// True is the default, so on a new install or after Clear, FirstLogin reads true until it
        /// is written false.
        /// </summary>
        private const bool FirstLoginDefault = true;

        private const string RptClientVendorFilterKey = "RptClientVendorFilter";
        private static readonly string RptClientVendorFilterDefault = string.Empty;

        /// <summary>
        /// These two key strings end in Key, unlike the others; the string, not the constant name,
        /// is what is stored.
        /// </summary>
        private const string RptVendorRegionFilterKey = "RptVendorRegionFilterKey";
        private static readonly string RptVendorRegionFilterDefault = string.Empty;

        private const string RptRegionMarketFilterKey = "RptRegionMarketFilterKey";
        private static readonly string RptRegionMarketFilterDefault = string.Empty;

        /// <summary>
        /// The wallet filters hold ids as int; 0 is returned while nothing has been saved.
        /// </summary>
        private const string RptWalletRegionIdFilterKey = "RptWalletRegionIdFilterKey";
        private static readonly int RptWalletRegionIdFilterDefault = 0;
        private const string RptWalletMarketIdFilterKey = "RptWalletMarketIdFilterKey";
        private static readonly int RptWalletMarketIdFilterDefault = 0;

        /// <summary>
        /// Picker positions of the region and market a report filter starts on.
        /// </summary>
        private const string DefaultRegionKey = "DefaultRegion";
        private const int DefaultRegionDefault = 0;
        private const string DefaultMarketKey = "DefaultMarket";
        private const int DefaultMarketDefault = 0;
        private const string DefaultWarehouseKey = "DefaultWarehouse";
        private const int DefaultWarehouseDefault = 0;
        private const string DefaultVendorKey = "DefaultVendor";
        private const int DefaultVendorDefault = 0;
        private const string DefaultTeamMemberKey = "DefaultTeamMember";
        private const int DefaultTeamMemberDefault = 0;

        /// <summary>
        /// Whether the client wallet is kept for use without a connection, and how clients are
        /// searched (the user's choice, or the default one until there is a choice).
        /// </summary>
        private const string IsOfflineEnabledKey = "IsOfflineEnabled";
        /// <summary>
        /// Offline use reads false until it is enabled.
        /// </summary>
        private const bool IsOfflineEnabledDefault = false;
        private const string DefaultClientSearchTypeKey = "DefaultClientSearchType";
        private const int DefaultClientSearchTypeDefault = 0;
        /// <summary>
        /// ClientSearchTypeKey has no default constant of its own; its getter falls back to the
        /// stored DefaultClientSearchType.
        /// </summary>
        private const string ClientSearchTypeKey = "ClientSearchType";

        /// <summary>
        /// Keys of the sync markers kept directly in the phone's preferences.
        /// </summary>
        public const string LocalSQLKeyLastUpdate = "LocalSQLKeyLastUpdate";
        /// <summary>
        /// These keys are public so the same strings can be used wherever the store is read
        /// directly. Of them, only LocalSQLKeyLastUpdate is wrapped by a property here, LastUpdate.
        /// </summary>
        public const string LocalOnlyKeyLastSendWork = "LocalOnlyKeyLastSendWork";
        /// <summary>
        /// The time of the last full download (Unix seconds); 0 asks for a new one.
        /// </summary>
        public const string LocalOnlyKeyLastDataUpdate = "LocalOnlyKeyLastDataUpdate";
        public const string LocalSettingKeySOSData64 = "LocalSettingKeySOSData64";
        public const string LocalSettingKeySOSData = "LocalSettingKeySOSData";

        /// <summary>
        /// The last document number this phone used and the control id of the one in use.
        /// </summary>
        private const string LastRecordNumKey = "LastRecordNum";
        private const int LastRecordNumDefault = 0;
        private const string IDControlKey = "IDControl";
        /// <summary>
        /// IDControl reads 0 while no control id is saved.
        /// </summary>
        private const int IDControlDefault = 0;

        /// <summary>
        /// The close reasons a new opportunity starts with (the evaluation one) and one whose last
        /// participation the service reports takes; the last time an opportunity was saved
        /// offline; whether the dashboard and the opportunities must be read again.
        /// </summary>
        private const string DefaultCloseReasonKey = "DefaultCloseReason";
        /// <summary>
        /// This is static readonly, so the evaluation reason is turned into its string once, when
        /// the class is first used, and that string is what a missing key yields.
        /// </summary>
        private static readonly string DefaultCloseReasonDefault = Dal.Constants.ReasonEvaluation.ToString();
        private const string DefaultLastParticipationReasonKey = "DefaultLastParticipationReason";
        private static readonly string DefaultLastParticipationReasonDefault = string.Empty;
        private const string LastAvailableExecutionKey = "LastAvailableExecution";
        /// <summary>
        /// Until a time is stored, LastAvailableExecution reads as DateTime.MinValue.
        /// </summary>
        private static readonly DateTime LastAvailableExecutionDefault = DateTime.MinValue;
        private const string MustUpdateDashboardDataCacheKey = "MustUpdateDashboardDataCache";
        private const bool MustUpdateDashboardDataCacheDefault = false;
        private const string MustUpdateOpportunitiesDataCacheKey = "MustUpdateOpportunitiesDataCache";
        private const bool MustUpdateOpportunitiesDataCacheDefault = false;
        #endregion

        /// <summary>
        /// Reads CrossSettings.Current on each access instead of holding it in a field.
        /// </summary>
        private static ISettings AppSettings { get => CrossSettings.Current; }

        /// <summary>
        /// Each property below follows one pattern: the getter passes its key and default to
        /// GetValueOrDefault, and the setter passes the new value to AddOrUpdateValue. The kind of
        /// value stored under a key is the type of its default, so an int key stays int.
        /// </summary>
        public static int UserId
        {
            get => AppSettings.GetValueOrDefault(UserIdKey, UserIdDefault);
            set => AppSettings.AddOrUpdateValue(UserIdKey, value);
        }

        public static string UserName
        {
            get => AppSettings.GetValueOrDefault(UserNameKey, UserNameDefault);
            set => AppSettings.AddOrUpdateValue(UserNameKey, value);
        }

        public static string UserPass
        {
            get => AppSettings.GetValueOrDefault(UserPassKey, UserPassDefault);
            set => AppSettings.AddOrUpdateValue(UserPassKey, value);
        }

        public static string UserPersonName
        {
            get => AppSettings.GetValueOrDefault(UserPersonNameKey, UserPersonNameDefault);
            set => AppSettings.AddOrUpdateValue(UserPersonNameKey, value);
        }

        public static string UserEmail
        {
            get => AppSettings.GetValueOrDefault(UserEmailKey, UserEmailDefault);
            set => AppSettings.AddOrUpdateValue(UserEmailKey, value);
        }

        /// <summary>
        /// OrderSerie returns this same value, so writing UserMegaId also changes the user's order
        /// series.
        /// </summary>
        public static string UserMegaId
        {
            get => AppSettings.GetValueOrDefault(UserMegaIdKey, UserMegaIdDefault);
            set => AppSettings.AddOrUpdateValue(UserMegaIdKey, value);
        }

        public static string UserRoleId
        {
            get => AppSettings.GetValueOrDefault(UserRoleIdKey, UserRoleIdDefault);
            set => AppSettings.AddOrUpdateValue(UserRoleIdKey, value);
        }

        public static string UserRoleName
        {
            get => AppSettings.GetValueOrDefault(UserRoleNameKey, UserRoleNameDefault);
            set => AppSettings.AddOrUpdateValue(UserRoleNameKey, value);
        }

        /// <summary>
        /// Region and market ids are ints that default to 0. Their names sit under separate string
        /// keys, so each is written on its own and the two can disagree.
        /// </summary>
        public static int UserRegionId
        {
            get => AppSettings.GetValueOrDefault(UserRegionIdKey, UserRegionIdDefault);
            set => AppSettings.AddOrUpdateValue(UserRegionIdKey, value);
        }

        public static string UserRegionName
        {
            get => AppSettings.GetValueOrDefault(UserRegionNameKey, UserRegionNameDefault);
            set => AppSettings.AddOrUpdateValue(UserRegionNameKey, value);
        }

        public static int UserMarketId
        {
            get => AppSettings.GetValueOrDefault(UserMarketIdKey, UserMarketIdDefault);
            set => AppSettings.AddOrUpdateValue(UserMarketIdKey, value);
        }

        public static string UserMarketName
        {
            get => AppSettings.GetValueOrDefault(UserMarketNameKey, UserMarketNameDefault);
            set => AppSettings.AddOrUpdateValue(UserMarketNameKey, value);
        }

        /// <summary>
        /// The user's series of order documents: the user's code with the service.
        /// </summary>
        public static string OrderSerie => UserMegaId;

        /// <summary>
        /// Reads 0 until a document number has been stored. The setter saves whatever number it is
        /// given, and nothing here increments it.
        /// </summary>
        public static int LastRecordNum
        {
            get => AppSettings.GetValueOrDefault(LastRecordNumKey, LastRecordNumDefault);
            set => AppSettings.AddOrUpdateValue(LastRecordNumKey, value);
        }

        public static int IDControl
        {
            get => AppSettings.GetValueOrDefault(IDControlKey, IDControlDefault);
            set => AppSettings.AddOrUpdateValue(IDControlKey, value);
        }

        /// <summary>
        /// Returns an already completed Task around a synchronous read, so awaiting it does not
        /// yield. No setter exists here for this key.
        /// </summary>
        public static Task<string> DefaultCloseReason =>
            Task.FromResult(AppSettings.GetValueOrDefault(DefaultCloseReasonKey, DefaultCloseReasonDefault));

        public static Task<string> DefaultLastParticipationReason =>
            Task.FromResult(AppSettings.GetValueOrDefault(DefaultLastParticipationReasonKey, DefaultLastParticipationReasonDefault));

        public static DateTime LastAvailableExecution
        {
            get => AppSettings.GetValueOrDefault(LastAvailableExecutionKey, LastAvailableExecutionDefault);
            set => AppSettings.AddOrUpdateValue(LastAvailableExecutionKey, value);
        }

        /// <summary>
        /// The MustUpdate flags read false until they are set true.
        /// </summary>
        public static bool MustUpdateDashboardDataCache
        {
            get => AppSettings.GetValueOrDefault(MustUpdateDashboardDataCacheKey, MustUpdateDashboardDataCacheDefault);
            set => AppSettings.AddOrUpdateValue(MustUpdateDashboardDataCacheKey, value);
        }

        public static bool MustUpdateOpportunitiesDataCache
        {
            get => AppSettings.GetValueOrDefault(MustUpdateOpportunitiesDataCacheKey, MustUpdateOpportunitiesDataCacheDefault);
            set => AppSettings.AddOrUpdateValue(MustUpdateOpportunitiesDataCacheKey, value);
        }

        public static bool FirstLogin
        {
            get => AppSettings.GetValueOrDefault(FirstLoginKey, FirstLoginDefault);
            set => AppSettings.AddOrUpdateValue(FirstLoginKey, value);
        }

        //Filtros
        public static string RptClientVendorFilter
        {
            // The three Rpt…Filter strings read empty until they are saved.
            get => AppSettings.GetValueOrDefault(RptClientVendorFilterKey, RptClientVendorFilterDefault);
            set => AppSettings.AddOrUpdateValue(RptClientVendorFilterKey, value);
        }

        public static string RptVendorRegionFilter
        {
            get => AppSettings.GetValueOrDefault(RptVendorRegionFilterKey, RptVendorRegionFilterDefault);
            set => AppSettings.AddOrUpdateValue(RptVendorRegionFilterKey, value);
        }

        public static string RptRegionMarketFilter
        {
            get => AppSettings.GetValueOrDefault(RptRegionMarketFilterKey, RptRegionMarketFilterDefault);
            set => AppSettings.AddOrUpdateValue(RptRegionMarketFilterKey, value);
        }

        /// <summary>
        /// The property names drop the Id that the keys contain; the stored values are ids and
        /// default to 0.
        /// </summary>
        public static int RptWalletRegionFilter
        {
            get => AppSettings.GetValueOrDefault(RptWalletRegionIdFilterKey, RptWalletRegionIdFilterDefault);
            set => AppSettings.AddOrUpdateValue(RptWalletRegionIdFilterKey, value);
        }

        public static int RptWalletMarketFilter
        {
            get => AppSettings.GetValueOrDefault(RptWalletMarketIdFilterKey, RptWalletMarketIdFilterDefault);
            set => AppSettings.AddOrUpdateValue(RptWalletMarketIdFilterKey, value);
        }

        /// <summary>
        /// Each default picker position is 0, the first position, while no choice is stored.
        /// </summary>
        public static int DefaultRegion
        {
            get => AppSettings.GetValueOrDefault(DefaultRegionKey, DefaultRegionDefault);
            set => AppSettings.AddOrUpdateValue(DefaultRegionKey, value);
        }

        public static int DefaultMarket
        {
            get => AppSettings.GetValueOrDefault(DefaultMarketKey, DefaultMarketDefault);
            set => AppSettings.AddOrUpdateValue(DefaultMarketKey, value);
        }

        public static int DefaultWarehouse
        {
            get => AppSettings.GetValueOrDefault(DefaultWarehouseKey, DefaultWarehouseDefault);
            set => AppSettings.AddOrUpdateValue(DefaultWarehouseKey, value);
        }

        public static int DefaultVendor
        {
            get => AppSettings.GetValueOrDefault(DefaultVendorKey, DefaultVendorDefault);
            set => AppSettings.AddOrUpdateValue(DefaultVendorKey, value);
        }

        public static int DefaultTeamMember
        {
            get => AppSettings.GetValueOrDefault(DefaultTeamMemberKey, DefaultTeamMemberDefault);
            set => AppSettings.AddOrUpdateValue(DefaultTeamMemberKey, value);
        }

        /// <summary>
        /// The signed-in user's name, under the name the sales screens use.
        /// </summary>
        public static string User
        {
            // User is only an alias: reading or writing it goes through UserName and its key, so
            // both names always agree.
            get => UserName;
            set => UserName = value;
        }

        public static bool IsOfflineEnabled
        {
            get => AppSettings.GetValueOrDefault(IsOfflineEnabledKey, IsOfflineEnabledDefault);
            set => AppSettings.AddOrUpdateValue(IsOfflineEnabledKey, value);
        }

        public static int DefaultClientSearchType
        {
            get => AppSettings.GetValueOrDefault(DefaultClientSearchTypeKey, DefaultClientSearchTypeDefault);
            set => AppSettings.AddOrUpdateValue(DefaultClientSearchTypeKey, value);
        }

        public static int ClientSearchType
        {
            // The fallback is read at call time. With DefaultClientSearchType stored as 2 and no
            // ClientSearchType saved, this returns 2; once ClientSearchType is set to 1, it
            // returns 1 whatever the default becomes.
            get => AppSettings.GetValueOrDefault(ClientSearchTypeKey, DefaultClientSearchType);
            set => AppSettings.AddOrUpdateValue(ClientSearchTypeKey, value);
        }

        /// <summary>
        /// The time of the last good full download of the user's data (kept as the Unix seconds of
        /// LocalSQLKeyLastUpdate, which Settings' Update does not reset).
        /// </summary>
        public static DateTime LastUpdate
        {
            // A missing key reads 0, which becomes the Unix epoch converted to the device's local
            // time, not DateTime.MinValue.
            get => DateTimeOffset.FromUnixTimeSeconds(AppSettings.GetValueOrDefault(LocalSQLKeyLastUpdate, 0)).LocalDateTime;
            // new DateTimeOffset uses the value's Kind: Utc stays UTC, while Local or Unspecified
            // take the local offset. Only whole seconds are kept, so 12:00:00.750 reads back as
            // 12:00:00, and the int cast holds at most 2,147,483,647 seconds.
            set => AppSettings.AddOrUpdateValue(LocalSQLKeyLastUpdate, (int)new DateTimeOffset(value).ToUnixTimeSeconds());
        }

        public static void Clear()
        {
            // Removes the saved values, so afterwards every getter here returns its default:
            // FirstLogin true, LastUpdate the epoch, ids 0.
            AppSettings.Clear();
        }
    }
}
