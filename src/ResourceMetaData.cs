/*
 * Holds a resource's relative path, MD5 string and dependency names.
 */
using System.Collections.Generic;
using UnityEngine;

internal class ResourceMetaData
{
    public ResourceMetaData()
    {
    }

    public string RelativePath { get; set; }

    public string MD5 { get; set; }

    public List<string> Dependencies { get; set; }
}
