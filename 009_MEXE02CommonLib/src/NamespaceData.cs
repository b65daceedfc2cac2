namespace MEXE02CommonLib.Data
{
    // Named in using directives; it holds no types.
}
