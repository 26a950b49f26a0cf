using System;
using System.Collections.Generic;

namespace FullSerializer {
    // Defines what type an fsData object was parsed to. This can be used to
    // determine what kind of processing you would like to do on the data.
    public enum fsDataType {
        /// <summary>
        /// List of fsData. Each entry in the array may go through an indepedent
        /// and differnet processing pipeline.
        ///
        /// This can be turned into a IList{}.
        /// </summary>
        Array,

        /// <summary>
        /// Maps a list of keys to a list of values. Can be used in a dictionary
        /// or to create an actual object that exists somewhere in C#. Each
        /// key in the dictionary is actually a string.
        /// </summary>
        Object,

        /// <summary>
        /// The number has a decimal place in it and thus is represented using
        /// a double (closest thing to a real number).
        /// </summary>
        Double,

        /// <summary>
        /// The number has no decimal place in it, and is a whole number.
        /// Represented using Int64, which is the largest supported integer
        /// type.
        /// </summary>
        Int64,

        /// <summary>
        /// Either 'true' or 'false'. Represented using a boolean.
        /// </summary>
        Boolean,

        /// <summary>
        /// A string value in the data. Note that this data type can represent
        /// other things as well, including: DateTime, Enum.
        /// </summary>
        String,

        /// <summary>
        /// Null, used to represent references.
        /// </summary>
        Null,
    }
}
