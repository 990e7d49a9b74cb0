namespace CommonCode
{
    /// <summary>
    /// Whatever Factory makes: a class implementing it is built by name through its own static
    /// create(params object[]).
    /// </summary>
    public interface IProduct
    {
    }

    public interface IRefRes
    {
        void loadInEditor();
        void unloadToPath();
    }

    public interface IState : IProduct
    {
        /// <summary>
        /// Arguments are untyped, so callers and implementers must agree on their order and types.
        /// </summary>
        void start(params object[] data);
        void end();
    }
}
