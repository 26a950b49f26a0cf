using System;

namespace FullSerializer {
    /// <summary>
    /// Determines the behavior for the auto-property used on serializers.
    /// </summary>
    public enum fsMemberSerialization {
        /// <summary>
        /// Opt into serialization via the [SerializeField] attribute.
        /// </summary>
        OptIn,

        /// <summary>
        /// Opt out of serialization via the [NonSerialized] attribute.
        /// </summary>
        OptOut,

        /// <summary>
        /// For the base fsSerializer, operates as OptOut. For a serializer
        /// with a model type, operates as OptIn.
        /// </summary>
        Default
    }
}
