#pragma warning disable 1591

using System;
using Android.App;
using Android.Content;
using Android.Hardware;
using Android.Runtime;
using Com.Tune;
using Com.Tune.Http;
using Com.Tune.MA.Model;
using Com.Tune.MA.Push.Settings;
using Java.Interop;
using Java.Lang;
using Java.Util;
using Org.Json;

namespace Com.Tune
{
    [global::Android.Runtime.Register ("com/tune/Tune", DoNotGenerateAcw=true)]
    public partial class Tune : Java.Lang.Object {

        /// <summary>
        /// JNI field IDs, one per Java field named by the prefix. JNI keeps a field ID valid while
        /// its class stays loaded, so one static slot per field serves every wrapper instance. Each
        /// slot starts as IntPtr.Zero until it is assigned.
        /// </summary>
        static System.IntPtr collectLocation_jfieldId;
        static System.IntPtr eventQueue_jfieldId;
        static System.IntPtr initialized_jfieldId;
        static System.IntPtr isRegistered_jfieldId;
        static System.IntPtr locationListener_jfieldId;
        static System.IntPtr mContext_jfieldId;
        static System.IntPtr networkStateReceiver_jfieldId;
        static System.IntPtr params_jfieldId;
        static System.IntPtr pubQueue_jfieldId;
        static System.IntPtr tuneRequest_jfieldId;

        /// <summary>
        /// Handle to the Java class com/tune/Tune itself. It is internal rather than private, so
        /// other types in this assembly can reach it. JNI field and method IDs belong to a class,
        /// which ties this handle to the ID fields around it.
        /// </summary>
        internal static System.IntPtr java_class_handle;

        /// <summary>
        /// Method ID for the Java constructor; like a few other entries it has no cb_ delegate
        /// beside it.
        /// </summary>
        static System.IntPtr id_ctor;

        /// <summary>
        /// From here on the fields follow one pattern: id_X holds the JNI method ID of Java method
        /// X, and cb_X holds a System.Delegate for that same method. The suffix after the method
        /// name is its parameter descriptor, with slashes and semicolons written as underscores. So
        /// cb_setAdvertiserId_Ljava_lang_String_ stands for setAdvertiserId(Ljava/lang/String;),
        /// and a name with no suffix, like getAction, takes no arguments.
        /// </summary>
        static System.Delegate cb_getAction;
        static System.IntPtr id_getAction;
        static System.Delegate cb_getAdvertiserId;
        static System.Delegate cb_setAdvertiserId_Ljava_lang_String_;
        static System.IntPtr id_getAdvertiserId;
        static System.IntPtr id_setAdvertiserId_Ljava_lang_String_;
        static System.Delegate cb_getAge;
        static System.Delegate cb_setAge_I;
        static System.IntPtr id_getAge;
        static System.IntPtr id_setAge_I;
        static System.Delegate cb_getAltitude;
        static System.Delegate cb_setAltitude_D;
        static System.IntPtr id_getAltitude;
        static System.IntPtr id_setAltitude_D;
        static System.Delegate cb_getAndroidId;
        static System.Delegate cb_setAndroidId_Ljava_lang_String_;
        static System.IntPtr id_getAndroidId;
        static System.IntPtr id_setAndroidId_Ljava_lang_String_;
        /// <summary>
        /// Z marks a boolean parameter, so this group is the get/set pair for a boolean flag. A
        /// value with both accessors takes four fields here: two cb_ and two id_.
        /// </summary>
        static System.Delegate cb_getAppAdTrackingEnabled;
        static System.Delegate cb_setAppAdTrackingEnabled_Z;
        static System.IntPtr id_getAppAdTrackingEnabled;
        static System.IntPtr id_setAppAdTrackingEnabled_Z;
        /// <summary>
        /// Read-only values such as AppName and AppVersion have only a getter pair, a cb_ and an
        /// id_ with no set counterpart.
        /// </summary>
        static System.Delegate cb_getAppName;
        static System.IntPtr id_getAppName;
        static System.Delegate cb_getAppVersion;
        static System.IntPtr id_getAppVersion;
        static System.Delegate cb_getConnectionType;
        static System.IntPtr id_getConnectionType;
        static System.Delegate cb_getCountryCode;
        static System.IntPtr id_getCountryCode;
        static System.Delegate cb_getCurrencyCode;
        static System.Delegate cb_setCurrencyCode_Ljava_lang_String_;
        static System.IntPtr id_getCurrencyCode;
        static System.IntPtr id_setCurrencyCode_Ljava_lang_String_;
        static System.Delegate cb_getDeviceBrand;
        static System.Delegate cb_setDeviceBrand_Ljava_lang_String_;
        static System.IntPtr id_getDeviceBrand;
        static System.IntPtr id_setDeviceBrand_Ljava_lang_String_;
        static System.Delegate cb_getDeviceCarrier;
        static System.IntPtr id_getDeviceCarrier;
        static System.Delegate cb_getDeviceId;
        static System.Delegate cb_setDeviceId_Ljava_lang_String_;
        static System.IntPtr id_getDeviceId;
        static System.IntPtr id_setDeviceId_Ljava_lang_String_;
        static System.Delegate cb_getDeviceModel;
        static System.Delegate cb_setDeviceModel_Ljava_lang_String_;
        static System.IntPtr id_getDeviceModel;
        static System.IntPtr id_setDeviceModel_Ljava_lang_String_;
        static System.Delegate cb_getDeviceToken;
        static System.IntPtr id_getDeviceToken;
        static System.Delegate cb_getExistingUser;
        static System.Delegate cb_setExistingUser_Z;
        static System.IntPtr id_getExistingUser;
        static System.IntPtr id_setExistingUser_Z;
        static System.Delegate cb_getFacebookUserId;
        static System.Delegate cb_setFacebookUserId_Ljava_lang_String_;
        static System.IntPtr id_getFacebookUserId;
        static System.IntPtr id_setFacebookUserId_Ljava_lang_String_;
        /// <summary>
        /// Parameters of the library's own types use the same scheme. Lcom_tune_TuneGender_ stands
        /// for Lcom/tune/TuneGender;, so setGender takes a TuneGender.
        /// </summary>
        static System.Delegate cb_getGender;
        static System.Delegate cb_setGender_Lcom_tune_TuneGender_;
        static System.IntPtr id_getGender;
        static System.IntPtr id_setGender_Lcom_tune_TuneGender_;
        /// <summary>
        /// getGoogleAdTrackingLimited and getGoogleAdvertisingId have getters only. The matching
        /// write is the combined setGoogleAdvertisingId_Ljava_lang_String_Z further down, which
        /// takes a String and a boolean together.
        /// </summary>
        static System.Delegate cb_getGoogleAdTrackingLimited;
        static System.IntPtr id_getGoogleAdTrackingLimited;
        static System.Delegate cb_getGoogleAdvertisingId;
        static System.IntPtr id_getGoogleAdvertisingId;
        static System.Delegate cb_getGoogleUserId;
        static System.Delegate cb_setGoogleUserId_Ljava_lang_String_;
        static System.IntPtr id_getGoogleUserId;
        static System.IntPtr id_setGoogleUserId_Ljava_lang_String_;
        static System.Delegate cb_getInAppMessageExperimentDetails;
        static System.IntPtr id_getInAppMessageExperimentDetails;
        static System.Delegate cb_getInstallDate;
        static System.IntPtr id_getInstallDate;
        static System.Delegate cb_getInstallReferrer;
        static System.Delegate cb_setInstallReferrer_Ljava_lang_String_;
        static System.IntPtr id_getInstallReferrer;
        static System.IntPtr id_setInstallReferrer_Ljava_lang_String_;
        /// <summary>
        /// getInstance has an id_ entry but no cb_ delegate. The other method IDs without one are
        /// the constructor, clear, the three init overloads and isOnline.
        /// </summary>
        static System.IntPtr id_getInstance;
        /// <summary>
        /// The debug flag's reader is isInDebugMode rather than a get-prefixed name, and its
        /// writer, setDebugMode_Z, sits apart among the set methods.
        /// </summary>
        static System.Delegate cb_isInDebugMode;
        static System.IntPtr id_isInDebugMode;
        static System.Delegate cb_getIsPayingUser;
        static System.Delegate cb_setIsPayingUser_Z;
        static System.IntPtr id_getIsPayingUser;
        static System.IntPtr id_setIsPayingUser_Z;
        static System.Delegate cb_getLanguage;
        static System.IntPtr id_getLanguage;
        static System.Delegate cb_getLastOpenLogId;
        static System.IntPtr id_getLastOpenLogId;
        static System.Delegate cb_getLatitude;
        static System.Delegate cb_setLatitude_D;
        static System.IntPtr id_getLatitude;
        static System.IntPtr id_setLatitude_D;
        static System.Delegate cb_getLongitude;
        static System.Delegate cb_setLongitude_D;
        static System.IntPtr id_getLongitude;
        static System.IntPtr id_setLongitude_D;
        static System.Delegate cb_getMCC;
        static System.IntPtr id_getMCC;
        static System.Delegate cb_getMNC;
        static System.IntPtr id_getMNC;
        static System.Delegate cb_getMacAddress;
        static System.Delegate cb_setMacAddress_Ljava_lang_String_;
        static System.IntPtr id_getMacAddress;
        static System.IntPtr id_setMacAddress_Ljava_lang_String_;
        static System.Delegate cb_getMatId;
        static System.IntPtr id_getMatId;
        static System.Delegate cb_getOpenLogId;
        static System.IntPtr id_getOpenLogId;
        static System.Delegate cb_getOsVersion;
        static System.Delegate cb_setOsVersion_Ljava_lang_String_;
        static System.IntPtr id_getOsVersion;
        static System.IntPtr id_setOsVersion_Ljava_lang_String_;
        static System.Delegate cb_getPackageName;
        static System.Delegate cb_setPackageName_Ljava_lang_String_;
        static System.IntPtr id_getPackageName;
        static System.IntPtr id_setPackageName_Ljava_lang_String_;
        static System.Delegate cb_getPluginName;
        static System.Delegate cb_setPluginName_Ljava_lang_String_;
        static System.IntPtr id_getPluginName;
        static System.IntPtr id_setPluginName_Ljava_lang_String_;
        static System.Delegate cb_getPowerHookExperimentDetails;
        static System.IntPtr id_getPowerHookExperimentDetails;
        static System.Delegate cb_getRefId;
        static System.IntPtr id_getRefId;
        static System.Delegate cb_getReferralSource;
        static System.IntPtr id_getReferralSource;
        static System.Delegate cb_getReferralUrl;
        static System.Delegate cb_setReferralUrl_Ljava_lang_String_;
        static System.IntPtr id_getReferralUrl;
        static System.IntPtr id_setReferralUrl_Ljava_lang_String_;
        static System.Delegate cb_getRevenue;
        static System.IntPtr id_getRevenue;
        static System.Delegate cb_getSDKVersion;
        static System.IntPtr id_getSDKVersion;
        static System.Delegate cb_getScreenDensity;
        static System.IntPtr id_getScreenDensity;
        static System.Delegate cb_getScreenHeight;
        static System.IntPtr id_getScreenHeight;
        static System.Delegate cb_getScreenWidth;
        static System.IntPtr id_getScreenWidth;
        static System.Delegate cb_getTRUSTeId;
        static System.Delegate cb_setTRUSTeId_Ljava_lang_String_;
        static System.IntPtr id_getTRUSTeId;
        static System.IntPtr id_setTRUSTeId_Ljava_lang_String_;
        static System.Delegate cb_getTwitterUserId;
        static System.Delegate cb_setTwitterUserId_Ljava_lang_String_;
        static System.IntPtr id_getTwitterUserId;
        static System.IntPtr id_setTwitterUserId_Ljava_lang_String_;
        static System.Delegate cb_getUserAgent;
        static System.IntPtr id_getUserAgent;
        static System.Delegate cb_getUserEmail;
        static System.Delegate cb_setUserEmail_Ljava_lang_String_;
        static System.IntPtr id_getUserEmail;
        static System.IntPtr id_setUserEmail_Ljava_lang_String_;
        static System.Delegate cb_getUserId;
        static System.Delegate cb_setUserId_Ljava_lang_String_;
        static System.IntPtr id_getUserId;
        static System.IntPtr id_setUserId_Ljava_lang_String_;
        static System.Delegate cb_getUserName;
        static System.Delegate cb_setUserName_Ljava_lang_String_;
        static System.IntPtr id_getUserName;
        static System.IntPtr id_setUserName_Ljava_lang_String_;
        /// <summary>
        /// Read left to right, the descriptor gives two Strings, a JSONObject from org.json and
        /// then a boolean. The trailing Z is that boolean parameter, not part of the class name
        /// before it.
        /// </summary>
        static System.Delegate cb_addEventToQueue_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_Z;
        static System.IntPtr id_addEventToQueue_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_Z;
        /// <summary>
        /// checkForDeferredDeeplink takes a TuneDeeplinkListener as its only argument, the same
        /// type that setDeeplinkListener accepts further down.
        /// </summary>
        static System.Delegate cb_checkForDeferredDeeplink_Lcom_tune_TuneDeeplinkListener_;
        static System.IntPtr id_checkForDeferredDeeplink_Lcom_tune_TuneDeeplinkListener_;
        /// <summary>
        /// clear has only a method ID, with no callback delegate.
        /// </summary>
        static System.IntPtr id_clear;
        static System.Delegate cb_clearAllCustomProfileVariables;
        static System.IntPtr id_clearAllCustomProfileVariables;
        static System.Delegate cb_clearCustomProfileVariable_Ljava_lang_String_;
        static System.IntPtr id_clearCustomProfileVariable_Ljava_lang_String_;
        static System.Delegate cb_didUserManuallyDisablePush;
        static System.IntPtr id_didUserManuallyDisablePush;
        static System.Delegate cb_dumpQueue;
        static System.IntPtr id_dumpQueue;
        /// <summary>
        /// Custom profile values come in four kinds: Date, Geolocation, Number and String. Each
        /// kind has its own getter, keyed by a single String argument.
        /// </summary>
        static System.Delegate cb_getCustomProfileDate_Ljava_lang_String_;
        static System.IntPtr id_getCustomProfileDate_Ljava_lang_String_;
        static System.Delegate cb_getCustomProfileGeolocation_Ljava_lang_String_;
        static System.IntPtr id_getCustomProfileGeolocation_Ljava_lang_String_;
        static System.Delegate cb_getCustomProfileNumber_Ljava_lang_String_;
        static System.IntPtr id_getCustomProfileNumber_Ljava_lang_String_;
        static System.Delegate cb_getCustomProfileString_Ljava_lang_String_;
        static System.IntPtr id_getCustomProfileString_Ljava_lang_String_;
        /// <summary>
        /// getValueForHookById and setValueForHookById form a String-keyed read/write pair; the
        /// setter's descriptor adds a second String for the value.
        /// </summary>
        static System.Delegate cb_getValueForHookById_Ljava_lang_String_;
        static System.IntPtr id_getValueForHookById_Ljava_lang_String_;
        /// <summary>
        /// There are three init overloads, each with its own method ID because JNI resolves a
        /// method by its full signature. They take (Context, String, String), the same plus a
        /// boolean, and the same plus a boolean and a TuneConfiguration. None has a cb_ delegate.
        /// </summary>
        static System.IntPtr id_init_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_;
        static System.IntPtr id_init_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Z;
        static System.IntPtr id_init_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_ZLcom_tune_ma_configuration_TuneConfiguration_;
        /// <summary>
        /// initAll takes two Strings and, unlike the init overloads, has a callback delegate.
        /// </summary>
        static System.Delegate cb_initAll_Ljava_lang_String_Ljava_lang_String_;
        static System.IntPtr id_initAll_Ljava_lang_String_Ljava_lang_String_;
        /// <summary>
        /// isOnline takes an android.content.Context and has no delegate.
        /// </summary>
        static System.IntPtr id_isOnline_Landroid_content_Context_;
        /// <summary>
        /// makeRequest takes two Strings and a JSONObject: the same leading parameters as
        /// addEventToQueue, without its trailing boolean.
        /// </summary>
        static System.Delegate cb_makeRequest_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_;
        static System.IntPtr id_makeRequest_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_;
        /// <summary>
        /// measureEvent has three overloads, taking a TuneEvent, an int and a String. Each gets its
        /// own cb_/id_ pair because a JNI ID is tied to one exact descriptor.
        /// </summary>
        static System.Delegate cb_measureEvent_Lcom_tune_TuneEvent_;
        static System.IntPtr id_measureEvent_Lcom_tune_TuneEvent_;
        static System.Delegate cb_measureEvent_I;
        static System.IntPtr id_measureEvent_I;
        static System.Delegate cb_measureEvent_Ljava_lang_String_;
        static System.IntPtr id_measureEvent_Ljava_lang_String_;
        static System.Delegate cb_measureSession;
        static System.IntPtr id_measureSession;
        /// <summary>
        /// onFirstPlaylistDownloaded comes with and without a trailing J, a long parameter after
        /// the TuneCallback. The two forms keep separate handles.
        /// </summary>
        static System.Delegate cb_onFirstPlaylistDownloaded_Lcom_tune_ma_model_TuneCallback_;
        static System.IntPtr id_onFirstPlaylistDownloaded_Lcom_tune_ma_model_TuneCallback_;
        static System.Delegate cb_onFirstPlaylistDownloaded_Lcom_tune_ma_model_TuneCallback_J;
        static System.IntPtr id_onFirstPlaylistDownloaded_Lcom_tune_ma_model_TuneCallback_J;
        static System.Delegate cb_onPowerHooksChanged_Lcom_tune_ma_model_TuneCallback_;
        static System.IntPtr id_onPowerHooksChanged_Lcom_tune_ma_model_TuneCallback_;
        /// <summary>
        /// Each registerCustomProfile kind has a key-only form and a form that also takes a value.
        /// For example, registerCustomProfileDate(String) and registerCustomProfileDate(String,
        /// Date), where Date comes from java.util.
        /// </summary>
        static System.Delegate cb_registerCustomProfileDate_Ljava_lang_String_;
        static System.IntPtr id_registerCustomProfileDate_Ljava_lang_String_;
        static System.Delegate cb_registerCustomProfileDate_Ljava_lang_String_Ljava_util_Date_;
        static System.IntPtr id_registerCustomProfileDate_Ljava_lang_String_Ljava_util_Date_;
        static System.Delegate cb_registerCustomProfileGeolocation_Ljava_lang_String_;
        static System.IntPtr id_registerCustomProfileGeolocation_Ljava_lang_String_;
        static System.Delegate cb_registerCustomProfileGeolocation_Ljava_lang_String_Lcom_tune_TuneLocation_;
        static System.IntPtr id_registerCustomProfileGeolocation_Ljava_lang_String_Lcom_tune_TuneLocation_;
        static System.Delegate cb_registerCustomProfileNumber_Ljava_lang_String_;
        static System.IntPtr id_registerCustomProfileNumber_Ljava_lang_String_;
        static System.Delegate cb_registerCustomProfileNumber_Ljava_lang_String_D;
        static System.IntPtr id_registerCustomProfileNumber_Ljava_lang_String_D;
        static System.Delegate cb_registerCustomProfileNumber_Ljava_lang_String_F;
        static System.IntPtr id_registerCustomProfileNumber_Ljava_lang_String_F;
        static System.Delegate cb_registerCustomProfileNumber_Ljava_lang_String_I;
        static System.IntPtr id_registerCustomProfileNumber_Ljava_lang_String_I;
        static System.Delegate cb_registerCustomProfileString_Ljava_lang_String_;
        static System.IntPtr id_registerCustomProfileString_Ljava_lang_String_;
        static System.Delegate cb_registerCustomProfileString_Ljava_lang_String_Ljava_lang_String_;
        static System.IntPtr id_registerCustomProfileString_Ljava_lang_String_Ljava_lang_String_;
        /// <summary>
        /// registerDeepAction takes, in descriptor order, two Strings, a java.util.Map and a
        /// TuneDeepActionCallback.
        /// </summary>
        static System.Delegate cb_registerDeepAction_Ljava_lang_String_Ljava_lang_String_Ljava_util_Map_Lcom_tune_ma_model_TuneDeepActionCallback_;
        static System.IntPtr id_registerDeepAction_Ljava_lang_String_Ljava_lang_String_Ljava_util_Map_Lcom_tune_ma_model_TuneDeepActionCallback_;
        /// <summary>
        /// registerPowerHook takes three String parameters.
        /// </summary>
        static System.Delegate cb_registerPowerHook_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
        static System.IntPtr id_registerPowerHook_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
        /// <summary>
        /// There are three separate Android ID setters, one per suffix (Md5, Sha1 and Sha256), each
        /// taking a single String.
        /// </summary>
        static System.Delegate cb_setAndroidIdMd5_Ljava_lang_String_;
        static System.IntPtr id_setAndroidIdMd5_Ljava_lang_String_;
        static System.Delegate cb_setAndroidIdSha1_Ljava_lang_String_;
        static System.IntPtr id_setAndroidIdSha1_Ljava_lang_String_;
        static System.Delegate cb_setAndroidIdSha256_Ljava_lang_String_;
        static System.IntPtr id_setAndroidIdSha256_Ljava_lang_String_;
        static System.Delegate cb_setConversionKey_Ljava_lang_String_;
        static System.IntPtr id_setConversionKey_Ljava_lang_String_;
        /// <summary>
        /// The setCustomProfile methods mirror the register ones kind by kind, except that the
        /// String form is named setCustomProfileStringValue.
        /// </summary>
        static System.Delegate cb_setCustomProfileDate_Ljava_lang_String_Ljava_util_Date_;
        static System.IntPtr id_setCustomProfileDate_Ljava_lang_String_Ljava_util_Date_;
        static System.Delegate cb_setCustomProfileGeolocation_Ljava_lang_String_Lcom_tune_TuneLocation_;
        static System.IntPtr id_setCustomProfileGeolocation_Ljava_lang_String_Lcom_tune_TuneLocation_;
        static System.Delegate cb_setCustomProfileNumber_Ljava_lang_String_D;
        static System.IntPtr id_setCustomProfileNumber_Ljava_lang_String_D;
        static System.Delegate cb_setCustomProfileNumber_Ljava_lang_String_F;
        static System.IntPtr id_setCustomProfileNumber_Ljava_lang_String_F;
        static System.Delegate cb_setCustomProfileNumber_Ljava_lang_String_I;
        static System.IntPtr id_setCustomProfileNumber_Ljava_lang_String_I;
        static System.Delegate cb_setCustomProfileStringValue_Ljava_lang_String_Ljava_lang_String_;
        static System.IntPtr id_setCustomProfileStringValue_Ljava_lang_String_Ljava_lang_String_;
        static System.Delegate cb_setDebugMode_Z;
        static System.IntPtr id_setDebugMode_Z;
        static System.Delegate cb_setDeeplinkListener_Lcom_tune_TuneDeeplinkListener_;
        static System.IntPtr id_setDeeplinkListener_Lcom_tune_TuneDeeplinkListener_;
        static System.Delegate cb_setEmailCollection_Z;
        static System.IntPtr id_setEmailCollection_Z;
        /// <summary>
        /// The descriptor reads boolean, Context, boolean, so a Z appears both before and after
        /// Landroid_content_Context_.
        /// </summary>
        static System.Delegate cb_setFacebookEventLogging_ZLandroid_content_Context_Z;
        static System.IntPtr id_setFacebookEventLogging_ZLandroid_content_Context_Z;
        static System.Delegate cb_setGoogleAdvertisingId_Ljava_lang_String_Z;
        static System.IntPtr id_setGoogleAdvertisingId_Ljava_lang_String_Z;
        static System.Delegate cb_setListener_Lcom_tune_TuneListener_;
        static System.IntPtr id_setListener_Lcom_tune_TuneListener_;
        /// <summary>
        /// setLocation is overloaded on the location type: either android.location.Location or the
        /// library's TuneLocation.
        /// </summary>
        static System.Delegate cb_setLocation_Landroid_location_Location_;
        static System.IntPtr id_setLocation_Landroid_location_Location_;
        static System.Delegate cb_setLocation_Lcom_tune_TuneLocation_;
        static System.IntPtr id_setLocation_Lcom_tune_TuneLocation_;
        static System.Delegate cb_setOptedOutOfPush_Z;
        static System.IntPtr id_setOptedOutOfPush_Z;
        static System.Delegate cb_setPhoneNumber_Ljava_lang_String_;
        static System.IntPtr id_setPhoneNumber_Ljava_lang_String_;
        static System.Delegate cb_setPreloadedApp_Lcom_tune_TunePreloadData_;
        static System.IntPtr id_setPreloadedApp_Lcom_tune_TunePreloadData_;
        /// <summary>
        /// setPushNotificationBuilder takes a TuneNotificationBuilder from
        /// com.tune.ma.push.settings, the package imported here as Com.Tune.MA.Push.Settings.
        /// </summary>
        static System.Delegate cb_setPushNotificationBuilder_Lcom_tune_ma_push_settings_TuneNotificationBuilder_;
        static System.IntPtr id_setPushNotificationBuilder_Lcom_tune_ma_push_settings_TuneNotificationBuilder_;
        static System.Delegate cb_setPushNotificationRegistrationId_Ljava_lang_String_;
        static System.IntPtr id_setPushNotificationRegistrationId_Ljava_lang_String_;
        static System.Delegate cb_setPushNotificationSenderId_Ljava_lang_String_;
        static System.IntPtr id_setPushNotificationSenderId_Ljava_lang_String_;
        static System.Delegate cb_setReferralSources_Landroid_app_Activity_;
        static System.IntPtr id_setReferralSources_Landroid_app_Activity_;
        static System.Delegate cb_setShouldAutoCollectDeviceLocation_Z;
        static System.IntPtr id_setShouldAutoCollectDeviceLocation_Z;
        /// <summary>
        /// setUrlRequester takes an UrlRequester from com.tune.http, imported here as
        /// Com.Tune.Http.
        /// </summary>
        static System.Delegate cb_setUrlRequester_Lcom_tune_http_UrlRequester_;
        static System.IntPtr id_setUrlRequester_Lcom_tune_http_UrlRequester_;
        static System.Delegate cb_setValueForHookById_Ljava_lang_String_Ljava_lang_String_;
        static System.IntPtr id_setValueForHookById_Ljava_lang_String_Ljava_lang_String_;
        /// <summary>
        /// updateLocation takes no arguments and closes the list of method handles.
        /// </summary>
        static System.Delegate cb_updateLocation;
        static System.IntPtr id_updateLocation;

        /// <summary>
        /// This is the only instance field, so each Tune wrapper has its own slot, unlike the
        /// shared static handles above. A WeakReference lets its target be garbage-collected even
        /// while this wrapper still refers to it, so storing it here does not keep that object
        /// alive.
        /// </summary>
        System.WeakReference weak_implementor_SetDeeplinkListener;
    }
}
