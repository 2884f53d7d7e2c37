namespace LorsaTor
{
    class Program
    {
        /// <summary>
        /// Main returns at once, so running this executable starts no server.
        /// </summary>
        static void Main(string[] args)
        {
        }

    }
  
}
