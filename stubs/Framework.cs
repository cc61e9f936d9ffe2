// Stand-in for the maker's framework (Mercator.OLTPFx, Mercator.OLTPFx.Settings), which can't be had here.
namespace Mercator.OLTPFx
{
    using System;

    /// <summary>
    /// A query argument that may have no value.
    /// </summary>
    /// <typeparam name="T">Type of the value.</typeparam>
    public class Queryable<T>
    {
        /// <summary>Makes an argument without a value.</summary>
        public Queryable()
        {
        }

        /// <summary>Makes an argument with a value.</summary>
        /// <param name="value">The value.</param>
        public Queryable(T value)
        {
            Value = value;
        }

        /// <summary>The value.</summary>
        public T Value { get; }

        /// <summary>Makes an argument with a value.</summary>
        /// <param name="value">The value.</param>
        public static implicit operator Queryable<T>(T value)
        {
            return new Queryable<T>(value);
        }
    }

    /// <summary>
    /// An error of the database, with its number and message.
    /// </summary>
    public class DBException : Exception
    {
        /// <summary>Makes the error.</summary>
        /// <param name="number">Error number.</param>
        /// <param name="message">Error message.</param>
        public DBException(int number, string message) : base(message)
        {
            DBErrorNumber = number;
            DBErrorMessage = message;
        }

        /// <summary>Error number.</summary>
        public int DBErrorNumber { get; }

        /// <summary>Error message.</summary>
        public string DBErrorMessage { get; }
    }

    /// <summary>
    /// An error of the framework.
    /// </summary>
    public class OLTPFxException : Exception
    {
    }
}

namespace Mercator.OLTPFx.Settings
{
    using System.Configuration;

    /// <summary>
    /// The application's settings.
    /// </summary>
    public class AppSettings
    {
        /// <summary>The settings of this application.</summary>
        public static AppSettings Default { get; } = new AppSettings();

        /// <summary>The source name, from the appSetting Source.</summary>
        public string Source
        {
            get { return ConfigurationManager.AppSettings["Source"]; }
        }
    }
}
