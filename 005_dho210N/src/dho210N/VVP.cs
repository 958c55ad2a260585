/*
 * Records two integers and a value in the next slot of the state's array, handing the value to rK
 * instead once the counter reaches 100.
 */
using System.Security.Cryptography;
namespace dho210N
{
    internal partial class VVP
    {
        private static void dR(VVP.aas state, int first, int second, VVP.au value)
        {
            VVP.aar entry = new VVP.aar();
            // Incrementing before indexing means this method never fills slot zero.
            state.d++;
            bool hasRoom = state.d < 100;
            if (!hasRoom)
            {
                VVP.rK(state, value);
            }
            else
            {
                state.f[state.d] = entry;
                entry.D = first;
                entry.I = second;
                entry.w = value;
            }
        }
    }
}
