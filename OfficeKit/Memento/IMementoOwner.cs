namespace IxvoTia.OfficeKit.Memento
{
    /// <summary>
    /// An object whose state can be taken as a memento and restored from one.
    /// </summary>
    public interface IMementoOwner
    {
        IMemento GetState();

        /// <summary>
        /// Restores the state; false if the memento is null or not of the owner's kind.
        /// </summary>
        bool SetState(IMemento State);

        void SerializeState(string Path);

        bool DeserializeState(string Path);
    }
}
