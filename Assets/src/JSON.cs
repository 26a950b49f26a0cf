using FullSerializer;
using System;

/// <summary>
/// Purpose: Simplify serialization/desrialization of data in a JSON format.
/// </summary>
public class JSON
{
    /// <summary>
    /// Helper method to serialize some data to a string in JSON format.
    /// </summary>
    /// <param name="type">The type of the data you are serializing, used for determining how to do it correctly.</param>
    /// <param name="value">The object you are serializing.</param>
    /// <returns></returns>
    public static string Serialize(Type type, Object value)
    {
        fsData data;
        _serializer.TrySerialize(type, value, out data).AssertSuccessWithoutWarnings();
        return fsJsonPrinter.CompressedJson(data);
    }

    /// <summary>
    /// Helper method to deserialize some data from a JSON format to an object.
    /// </summary>
    /// <param name="type">The type of the data you are deserializing, used for determining how to do it correctly. </param>
    /// <param name="serializedState">The string representing the data you are deserializing.</param>
    /// <returns></returns>
    public static Object Deserialize(Type type, string serializedState)
    {
        fsData data = fsJsonParser.Parse(serializedState);

        object deserialized = null;
        _serializer.TryDeserialize(data, type, ref deserialized).AssertSuccessWithoutWarnings();

        return deserialized;
    }

    private static readonly fsSerializer _serializer = new fsSerializer();
}
