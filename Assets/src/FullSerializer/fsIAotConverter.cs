using System;

namespace FullSerializer {
    /// <summary>
    /// This is used for aot platforms.
    /// </summary>
    public interface fsIAotConverter {
        /// <summary>
        /// Type the generated converter serializes.
        /// </summary>
        Type ModelType { get; }
        fsAotVersionInfo VersionInfo { get; }
    }
}
