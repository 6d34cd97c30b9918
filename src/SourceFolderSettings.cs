using System;

/// <summary>
/// One source folder of a build environment's configuration. The code reads none of its values.
/// </summary>
[Serializable]
public class SourceFolderSettings
{
}
