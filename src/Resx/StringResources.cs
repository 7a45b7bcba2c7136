using System;

namespace CRM.Resx
{
    /// <summary>
    /// Built-in resources.
    /// </summary>
    public static class StringResources
    {
        /// <summary>
        /// The image shown where there is none: a blank (white) PNG.
        /// </summary>
        public static byte[] NoImageBytes { get; } = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");
    }
}
