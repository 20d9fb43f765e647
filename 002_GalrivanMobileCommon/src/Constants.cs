/*
 * Constants for file names and extensions used by TIM configuration, password and zipped config
 * files and by load-profile data files.
 */
namespace Galrivan.Mobile.Common
{
	public class Constants
	{
		public const string TIM_CONFIG_FILE_EXTENSION = ".cfg";
		public const string TIM_PASSWORD_FILE_NAME = "UTS.PWF";
		public const string TIM_ZIPPED_CONFIG_FILES_NAME = "TimConfigFiles.zip";
        public const string LOAD_PROFILE_FILE_EXTENSION = ".lpd";
        public const string LOAD_PROFILE_COMPRESSED_FILE_EXTENSION = ".zip";
	}
}
