/*
 * Stores last-modified markers per name in three forms: DateTimeOffset, DateTime and an int id.
 * Each form has its own getter and saver. Flush, DeleteAll and Reset take no name.
 */
using System;

namespace Smartphone.Core.Framework
{
    public interface ILastModifiedTracker
    {
        DateTimeOffset? GetLastModified(string name);

        // This datetime value is the server time saved from last modified
        DateTime? GetLastModifiedDateTime(string name);
        int GetLastModifiedId(string name);
        void SaveLastModified(string name, DateTimeOffset? offsetValue);
        /// <summary>
        /// This overload takes DateTime?, and the one above takes DateTimeOffset?, so a call that
        /// passes a bare null is ambiguous and needs a cast.
        /// </summary>
        void SaveLastModified(string name, DateTime? offsetValue);
        void SaveLastModifiedId(string name, int value);
        void ClearLastModifiedId(string name);
        void Flush();
        void DeleteAll();
        void Reset();
    }
}
