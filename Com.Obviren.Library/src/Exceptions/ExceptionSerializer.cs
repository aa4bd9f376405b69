using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ObvirenPlugin.Exceptions
{
    /// <summary>
    /// Turns a managed exception into the text handed to the Java side with each report: a JSON
    /// object with its type, message and stack trace, and its inner exceptions (all of them for
    /// an AggregateException) in the same form.
    /// </summary>
    public static class ExceptionSerializer
    {
        public static string SerializeException(Exception exception)
        {
            return ToJson(exception).ToJsonString(new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }

        static JsonObject ToJson(Exception exception)
        {
            var json = new JsonObject
            {
                ["type"] = exception.GetType().FullName,
                ["message"] = exception.Message,
                ["stackTrace"] = exception.StackTrace,
            };
            IEnumerable<Exception> inner = exception is AggregateException aggregate
                ? aggregate.InnerExceptions
                : exception.InnerException != null ? new[] { exception.InnerException } : Array.Empty<Exception>();
            var innerExceptions = new JsonArray();
            foreach (var innerException in inner)
            {
                innerExceptions.Add(ToJson(innerException));
            }
            if (innerExceptions.Count > 0)
            {
                json["innerExceptions"] = innerExceptions;
            }
            return json;
        }
    }
}
