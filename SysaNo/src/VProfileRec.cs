namespace SysaNo
{
    /// <summary>
    /// Traded volume at one price of the volume profile: total, bought and sold. A struct, so the
    /// profile array is updated in place.
    /// </summary>
    struct VProfileRec
    {
        public int Vol;
        public int VolBuy;
        public int VolSell;
    }
}
