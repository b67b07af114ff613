namespace WebCore.Configuration
{
    public static class Application
    {
        /// <summary>
        /// Set by the start when the program runs in debug mode.
        /// </summary>
        public static bool Debug { get; set; }
    }
}
