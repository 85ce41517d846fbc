/*
 * Callback type whose handlers get only the sender, with no event arguments.
 */
namespace PelleTo
{
    public delegate void ClosingDelegate(object sender);
}
