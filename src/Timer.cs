namespace IXBERO.Core
{
    public class Timer
    {
        public bool Cancelled { get; private set; }

        public void Cancel()
        {
            Cancelled = true;
        }
    }
}
