namespace CommonCode
{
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
