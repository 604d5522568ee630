/*
 * Signature for handlers that receive a sender and JavascriptEventArgs.
 */
namespace NFWrapper
{
    public delegate void JavascriptEventHandler(object sender, JavascriptEventArgs e);
}
