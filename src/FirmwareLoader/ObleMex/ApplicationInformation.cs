namespace ObleMex
{
	using System;
	using System.Reflection;

	/// <summary>
	/// Encapsulates information about a specific application.
	/// </summary>
	public class ApplicationInformation
	{
		/// <summary>
		/// Initialises a new instance of the <see cref="ApplicationInformation"/> class.
		/// </summary>
		/// <param name="name">The friendly name of the application.</param>
		/// <param name="version">The version of the application.</param>
		/// <param name="built">Date and time the application was built.</param>
		public ApplicationInformation(string name, Version version, DateTime built)
		{
			this.Name = name;
			this.Version = version;
			this.BuildTime = built;
		}

		/// <summary>
		/// Gets the name.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Gets the version.
		/// </summary>
		public Version Version { get; private set; }

		/// <summary>
		/// Gets the name with version.
		/// </summary>
		public string NameWithVersion
		{
			get
			{
					return string.Format("{0} v{1}", Name, Version);
			}
		}

		/// <summary>
		/// Gets the build time.
		/// </summary>
		public DateTime BuildTime { get; private set; }

        /// <summary>
        /// Creates a new instance of this class using the executing assembly.
        /// </summary>
		/// <returns>An instance of this class.</returns>
		public static ApplicationInformation Create()
        {
			// This is the assembly holding this method, not the calling application, when the
			// class is built into its own library.
			return Create(Assembly.GetExecutingAssembly ());
        }

        /// <summary>
        /// Creates a new instance of this class using the specified assembly.
        /// </summary>
        /// <param name="assembly">The assembly.</param>
        /// <returns>An instance of this class.</returns>
        public static ApplicationInformation Create(Assembly assembly)
        {
            if (assembly == null)
            {
                throw new ArgumentNullException("assembly");
            }

            AssemblyName friendlyName = assembly.GetName();
            // The build time is worked out from the version numbers, not read from the file.
            return new ApplicationInformation(friendlyName.Name, friendlyName.Version, BuildDateTimeFromVersion(friendlyName.Version));
        }

        /// <summary>
        /// Builds the date time from the version. Gets a decent estimation of the build date.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A date and time</returns>
        public static DateTime BuildDateTimeFromVersion(Version value)
        {
            DateTime dtReturn;

            try
            {
                DateTime dtBuild = new DateTime(2000, 01, 01);
                dtBuild = dtBuild.AddDays(value.Build);
                // Revision is doubled, so 0 to 65534 covers a full day (up to 131068 seconds).
                dtReturn = dtBuild.AddSeconds(value.Revision * 2);
            }
            catch (ArgumentOutOfRangeException)
            {
                // Only out-of-range values are caught; a null version throws
                // NullReferenceException instead.
                dtReturn = DateTime.MinValue;
            }

            return dtReturn;
        }
    }
}
