namespace Garlarel
{
    public class CeramicSceneLoadingException : CeramicExceptionBase
    {
        public string SceneContent { get; private set; }
        public int LineNumber { get; private set; }
        public int LinePosition { get; private set; }

        /// <summary>
        /// The properties are set only here, through tuple assignment, and are read-only outside
        /// the class.
        /// </summary>
        public CeramicSceneLoadingException(string message, string sceneContent, int lineNumber = 1, int linePosition = 1) : base(message) =>
            (SceneContent, LineNumber, LinePosition) = (sceneContent, lineNumber, linePosition);
        
        public CeramicSceneLoadingException(string message, System.Exception innerException, string sceneContent, int lineNumber = 1, int linePosition = 1) : base(message, innerException) =>
            (SceneContent, LineNumber, LinePosition) = (sceneContent, lineNumber, linePosition);
    }
}
