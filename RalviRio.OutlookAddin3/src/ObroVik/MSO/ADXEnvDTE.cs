namespace ObroVik.MSO
{
    /// <summary>
    /// Indicates the build action of a build.
    /// </summary>
    public enum vsBuildAction
    {
        /// <summary>
        /// Builds the selection.
        /// </summary>
        vsBuildActionBuild = 1,
        /// <summary>
        /// Rebuilds all.
        /// </summary>
        vsBuildActionRebuildAll = 2,
        /// <summary>
        /// Cleans the output folders.
        /// </summary>
        vsBuildActionClean = 3,
        /// <summary>
        /// Deploys the selection.
        /// </summary>
        vsBuildActionDeploy = 4,
    }

    /// <summary>
    /// Indicates the requested extent of a build command.
    /// </summary>
    public enum vsBuildScope
    {
        /// <summary>
        /// The entire solution is being built.
        /// </summary>
        vsBuildScopeSolution = 1,
        /// <summary>
        /// The build is across multiple selected projects.
        /// </summary>
        vsBuildScopeBatch = 2,
        /// <summary>
        /// Only one project item is being built.
        /// </summary>
        vsBuildScopeProject = 3,
    }

    /// <summary>
    /// Indicates the state of the build.
    /// </summary>
    public enum vsBuildState
    {
        /// <summary>
        /// The build has completed.
        /// </summary>
        vsBuildStateDone = 3,
        /// <summary>
        /// The build has started, but is not completed.
        /// </summary>
        vsBuildStateInProgress = 2,
        /// <summary>
        /// The build has not started.
        /// </summary>
        vsBuildStateNotStarted = 1,
    }
    /// <summary>
    /// Indicates the type of configuration object.
    /// </summary>
    public enum vsConfigurationType
    {
        /// <summary>
        /// The ActiveConfiguration property of the Project object.
        /// </summary>
        vsConfigurationTypeProject = 1,
        /// <summary>
        /// The ActiveConfiguration property of the ProjectItem object.
        /// </summary>
        vsConfigurationTypeProjectItem = 2,
    }
}
