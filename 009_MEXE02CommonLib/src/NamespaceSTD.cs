namespace MEXE02CommonLib.STD
{
    // Named in using directives; it holds no types.
}
