namespace CYDAVIK.DalneTia.Models.Parent
{
    using WebServices.V1;

    /// <summary>
    /// Representation of the ResetChildPath endpoint.
    /// </summary>
    public class ResetChildPath : Payload
    {
        /* Functions: */

        public override string ToString()
        {
            return string.Format("[ResetChildPath] No payload information available.");
        }

        /// <summary>
        /// Creates the error for this endpoint.
        /// </summary>
        public override IEndpointError GetErrorObject()
        {
            return new ResetChildPathError(this.m_error);
        }
    }
}
