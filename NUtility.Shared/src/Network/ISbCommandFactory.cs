/*
 * Builds the SbNetCommand instance that matches a given type byte.
 */
using System.Linq.Expressions;

namespace NUtility.Shared.Network
{
    public interface ISbCommandFactory
    {
        SbNetCommand Create(byte typeByte);
    }
}
