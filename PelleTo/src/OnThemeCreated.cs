/*
 * Callback type handing handlers the Theme object, without any sender argument.
 */
namespace PelleTo
{
    public delegate void OnThemeCreated(Theme theme);
}
