/*
 * Gives the tests single values read from the MySQL database named by the MySqlConnString app
 * setting, opening one connection per call. It also makes random device codes so that each test
 * can tell its own rows apart, and the assembly attribute runs the tests one at a time.
 */
using System;
using System.Configuration;
using MySql.Data.MySqlClient;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorsaTor.Tests
{
    /// <summary>The tests' own reads and clean-ups of the local database that App.config names.</summary>
    static class Db
    {
        public static object Scalar(string sql, params (string, object)[] parameters)
        {
            using var connection = new MySqlConnection(ConfigurationManager.AppSettings["MySqlConnString"]);
            connection.Open();
            var command = new MySqlCommand(sql, connection);
            foreach (var (name, value) in parameters) command.Parameters.AddWithValue(name, value);
            return command.ExecuteScalar();
        }

        /// <summary>
        /// Twelve uppercase hex digits, which Frame turns into six device-code bytes.
        /// </summary>
        public static string NewDevCode() => Guid.NewGuid().ToString("N").Substring(0, 12).ToUpperInvariant();
    }
}
