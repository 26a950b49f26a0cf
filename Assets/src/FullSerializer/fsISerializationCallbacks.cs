namespace FullSerializer {
    /// <summary>
    /// Receives callbacks on an object being de/serialized. This should only
    /// be used if you're writing a TypeConverter. The associated methods are
    /// not placed on the IFullSerializerUserData so that there is no
    /// possibility for abuse on things like prefab instances.
    ///
    /// You should only be handling property remapping with this.
    /// </summary>
    public interface fsISerializationCallbacks {
        /// <summary>
        /// Called immediately before the given object is going to be
        /// serialized.
        /// </summary>
        void OnBeforeSerialize(System.Type storageType);

        /// <summary>
        /// Called immediately after the given object is serialized.
        /// </summary>
        void OnAfterSerialize(System.Type storageType, ref fsData data);

        /// <summary>
        /// Called immediately before the given data is going to be deserialized
        /// into the associated storage type.
        /// </summary>
        void OnBeforeDeserialize(System.Type storageType, ref fsData data);

        /// <summary>
        /// Called immediately after the given data is deserialized into the
        /// associated storage type.
        /// </summary>
        void OnAfterDeserialize(System.Type storageType);
    }
}
