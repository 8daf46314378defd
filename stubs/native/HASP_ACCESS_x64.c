/*
 * HASP_ACCESS_x64.c - stand-in for HASP_ACCESS_x64.dll, the licence-key (HASP/LDK)
 * access library that CreateSteelDetail P/Invokes (App.NativeMethods in
 * src/CreateSteelDetail/App.cs).
 *
 * Built as a Linux shared library (see native.targets) so that the add-in's
 * DllImport("HASP_ACCESS_x64.dll") binds to something under Mono. There is no
 * licence key and no licence server here: the library reports "no driver" and
 * refuses every login, so nothing can ever succeed in logging in.
 */

#define EXPORT __attribute__((visibility("default")))

/* Error codes, named as in App.LoginNetHASP's comments. */
enum {
    LDK_OK = 0,
    LDKERR_ACCESSDENIED = 7  /* protect key not found ("プロテクトキーが見つからない") */
};

/* Login to a feature: always refused, as if no key were present. */
EXPORT int winhaspLDK_login_global(unsigned int featureId)
{
    (void)featureId;
    return LDKERR_ACCESSDENIED;
}

/* Logout: nothing is ever logged in, so there is nothing to undo. */
EXPORT int winhaspLDK_logout_global(void)
{
    return LDK_OK;
}

/* HL type: 0 = no HASP driver installed. */
EXPORT int winhasp_HLtype2(void)
{
    return 0;
}

/* Remembers nothing; it only has to exist. */
EXPORT void winhasp_SetGlobalFeatureID(int featureId)
{
    (void)featureId;
}

/* Feature information: no key, so always fails and leaves the caller's buffer untouched. */
EXPORT int winhaspLDK_get_featureinfo(int featureId, void *info)
{
    (void)featureId;
    (void)info;
    return LDKERR_ACCESSDENIED;
}
