/*
 * One save slot: its file name, its slot number and an optional FileInfo.
 */
using UnityEngine;
using System.IO;

namespace Serialization
{
    public class SaveFile
    {
        public string SaveName;
        public int Number;
        public FileInfo FileInfo;
    }
}
