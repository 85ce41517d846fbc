/*
 * Callback type with no parameters, so handlers receive neither sender nor new state.
 */
namespace PelleTo
{
    public delegate void CollapsedChanged();
}
