using System;
using System.IO;

namespace Common.Utilities
{
    public class DriveUtils
    {
        /// <summary>
        /// This function determines wether there's enough space left (apart from size of the file and limit of the free space) to save into a disk. 
        /// If left space (apart from file size and limit) is negative then It's saying No, there's not enough space to save on that disk.
        /// </summary>
        /// <param name="pDriveName"></param>
        /// <param name="pSizeOfFile"></param>
        /// <param name="pSizeLimit"></param>
        /// <returns></returns>
        public static bool IsFreeSpaceOK(string pDriveName, long pSizeOfFile, long pSizeLimit)
        {
            bool result = false;

            DriveInfo[] diList = DriveInfo.GetDrives();

            foreach (DriveInfo di in diList)
            {
                // Drive names have the form "C:\\", so the argument must include the colon and
                // backslash. Its case does not matter, and an unknown drive gives false.
                if (di.Name == pDriveName.ToUpper())
                {
                    // Both the free space available to the user (which reflects quotas) and the
                    // total free space, minus the file size, must exceed the limit strictly. For
                    // example, 10 GB free, a 2 GB file and an 8 GB limit give false.
                    if(pSizeLimit < di.AvailableFreeSpace - pSizeOfFile && pSizeLimit < di.TotalFreeSpace - pSizeOfFile)
                    {
                        // Yes, we can save here!
                        result = true;
                        break;
                    }
                }
            }


            return result;
        }
    }
}
