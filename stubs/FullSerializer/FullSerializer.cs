// Replacement for the part of the FullSerializer library that is not here (it is not on NuGet):
// just the members that JSON.cs and the first commit's FullSerializer files use. The JSON work
// is handed on to Newtonsoft.Json.
using System;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    /// <summary>Parsed or serialized JSON data.</summary>
    public sealed class fsData
    {
        internal readonly JToken token;
        internal fsData(JToken token) { this.token = token; }
    }

    /// <summary>The outcome of a serializer call.</summary>
    public struct fsResult
    {
        string error;

        internal static fsResult Fail(Exception e) { return new fsResult { error = e.Message }; }

        /// <summary>Throws when the call failed.</summary>
        public fsResult AssertSuccessWithoutWarnings()
        {
            if (error != null)
                throw new Exception(error);
            return this;
        }
    }

    /// <summary>Version information of an AOT converter.</summary>
    public struct fsAotVersionInfo { }

    public class fsSerializer
    {
        public fsResult TrySerialize(Type storageType, object instance, out fsData data)
        {
            data = new fsData(instance == null ? JValue.CreateNull() : JToken.FromObject(instance));
            return new fsResult();
        }

        public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
        {
            try
            {
                result = data.token.ToObject(storageType);
                return new fsResult();
            }
            catch (Exception e)
            {
                return fsResult.Fail(e);
            }
        }
    }

    public static class fsJsonParser
    {
        /// <summary>Parses JSON text; throws on malformed input.</summary>
        public static fsData Parse(string input) { return new fsData(JToken.Parse(input)); }
    }

    public static class fsJsonPrinter
    {
        public static string CompressedJson(fsData data) { return data.token.ToString(Newtonsoft.Json.Formatting.None); }
    }
}
