/*
 * Callback type passing the sender plus a ChartCreateParams object to handlers.
 */
using System;

namespace PelleTo
{
    public delegate void OnSecuritySubscribeType(Object sender, ChartCreateParams p);
}
