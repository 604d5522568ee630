/*
 * Signature for handlers that receive a sender and JSDialogEventArgs.
 */
namespace NFWrapper
{
    public delegate void JSDialogEventHandler(object sender, JSDialogEventArgs e);
}
