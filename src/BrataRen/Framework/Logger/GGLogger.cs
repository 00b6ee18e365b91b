/*
 * Writes to the Unity console and prefixes each message with the writer's name, as in "[Store]
 * ready". Each GetLogWriter call makes a new writer.
 */
using UnityEngine;

namespace BrataRen.Framework.Logger
{
    public static class GGLogger
    {
        public static LogWriter GetLogWriter(string name)
        {
            return new LogWriter(name);
        }
    }

    public class LogWriter
    {
        private readonly string name;

        public LogWriter(string name)
        {
            this.name = name;
        }

        public void Info(string message)
        {
            Debug.Log("[" + this.name + "] " + message);
        }
    }
}
