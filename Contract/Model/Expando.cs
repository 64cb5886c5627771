namespace Contract.Model
{
    /// <summary>
    /// Wraps a device command, so it is sent as { command: { channel: n, ... } } like the
    /// controller's other commands.
    /// </summary>
    public class Expando<T>
    {
        public T command { get; set; }

        public Expando(T command)
        {
            this.command = command;
        }
    }
}
