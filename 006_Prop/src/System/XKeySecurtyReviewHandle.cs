/*
 * Handler mapping an object id and CommunicationBase to a CommunicationBase, declared in System.
 */
namespace System
{
    public delegate CommunicationBase XKeySecurtyReviewHandle(long objId, CommunicationBase com);
}
