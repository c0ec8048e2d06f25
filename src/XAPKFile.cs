using UnityEngine;

// Internal class to store data about expansion files
public class XAPKFile {
   public bool mIsMain;                                                        // true specifies that this is the main file, false specifies it is a patch
   public int mFileVersion;                                            // the version of Android app we refer to
   public long mFileSize;                                                        // The size of the file specified in the file
   
   public XAPKFile(){
   }
   
   /// <summary>
   /// androidVersion is stored as the file version.
   /// </summary>
   public XAPKFile( bool isMain, int androidVersion, long fileSize )
   {
      mIsMain = isMain;
      mFileVersion = androidVersion;
      mFileSize = fileSize;
   }
}
