/// <summary>
/// Byte-backed. None is 255, the top of the byte range, apart from types 0 to 2.
/// </summary>
public enum CustomAuthenticationType : byte
{
/// <summary>Authenticate the username and see if  the password is correct.</summary>
Custom = 0,

/// <summary>Authenticate using Steam's userId and an encrypted and time-limited ticket.</summary>
Steam = 1,

/// <summary>Authenticate using Facebooks's userId and an encrypted and time-limited ticket.</summary>
Facebook = 2,


/// <summary>
/// Use this value, if you mixed different authentication types or just don't use this feature.
/// </summary>
None = 255
}
