namespace LORDATRA.NetExtension.Misc
{
    /// <summary>
    /// The context in which an exception was caught, passed on with <see cref="ExceptionEventArgs"/>.
    /// </summary>
    public interface IExceptionHandlingContext
    {
    }
}
