/*
 * Attribute holding one string FileId, set in the constructor and read-only from outside.
 */
using System;

namespace Interplanetary
{
    public class EnumFileIdAttribute : Attribute
    {
        public EnumFileIdAttribute(string fileId)
        {
            FileId = fileId;
        }

        public string FileId { get; private set; }
    }
}
