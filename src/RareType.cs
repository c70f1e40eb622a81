/// <summary>
/// ガチャのレアリティを定義TypeId
/// </summary>
public enum RareType : byte
{
    /// <summary>
    /// Byte-backed with implicit values, so CHOU_GEKI is 0 and NORMAL is 2.
    /// </summary>
    CHOU_GEKI,
    GEKI,
    NORMAL
}
