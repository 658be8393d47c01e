/*
 * Carries only whether a PublicMethods batch finished without an exception.
 */
namespace StaffManagement.Objects
{
    public class ReturnStatus
    {
        public bool Status { get; set; }
    }
}
