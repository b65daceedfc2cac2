/*
 * Processes and checks responses for RegisterExCommandData and passes every other kind of command
 * data to the base formatter. ProcessResponse copies the option byte, then the 8-byte records that
 * follow a 4-byte head, into the command data. ErrorResponse checks an XOR check byte, then the
 * header byte, then a response-code table, in that order, and returns the resulting error.
 */
using System;
using MEXE02CommonLib;

namespace VTCommonLib
{
    public class RegisterExCommandProtocolFormatterImpl : CommandProtocolFormatterImpl
    {
        public RegisterExCommandProtocolFormatterImpl(int commandSize, int responseSize) : base(commandSize, responseSize)
        {
        }

        public override void ProcessResponse(ICommandData commandData, byte[] response)
        {
            if (commandData is RegisterExCommandData)
            {
                RegisterExCommandData reg = (RegisterExCommandData)commandData;
                reg.Opt = response[2];
                // Reads at most 16 records; reg[i] is null past the array's length, so a shorter
                // array is filled only as far as it goes. Record i comes from bytes 4 + 8i to 11 +
                // 8i, so record 15 needs bytes 124 to 131, and a shorter response makes
                // BitConverter throw.
                for (int i = 0; i < 16; i++)
                {
                    if (reg[i] != null)
                    {
                        RegisterExCommandData.RegisterExComData data = (RegisterExCommandData.RegisterExComData)reg[i];
                        data.data = BitConverter.ToInt64(response, 4 + i * 8);

                        // Written back because the indexer returned a copy.
                        reg[i] = data;
                    }
                }
            }
            else
            {
                base.ProcessResponse(commandData, response);
            }
        }

        public override int ErrorResponse(int axis, ICommandData data, byte[] response)
        {
            lastError = 0;
            int rt = 0;

            if (data is RegisterExCommandData)
            {
                try
                {
                    int err = 0;
                    // With responseSize 0, no check runs and 0 is returned.
                    if (responseSize != 0)
                    {
                        // The XOR of every byte, the check byte included, is 0 for an intact
                        // frame: the bytes 0x12 and 0x34 with the check byte 0x26 give 0.
                        if (CalcBccEx(response) != 0x00)
                        {
                            SetLastError(5152);
                        }
                        else if (response[0] != (((CommandData)data).ResHeader | axis))
                        {
                            // Reached when byte 0 is not ResHeader ORed with axis; for example,
                            // header 0x40 and axis 2 expect 0x42.
                            SetLastError(5153);
                        }
                        else
                        {
                            int resCode = response[1];
                            // A code above the table's count gives 5173; a non-zero table entry is
                            // used as the local error code.
                            if (resCode > resCodeTable.Count)
                            {
                                SetLastError(5173);
                            }
                            else if (((int)resCodeTable[resCode]) != 0)
                            {
                                SetLastError((int)resCodeTable[resCode]);
                            }
                        }
                        err = lastError;
                    }
                    rt = err;
                }
                catch
                {
                    // Any exception in the checks, such as one from a response shorter than two
                    // bytes, is reported as 5173.
                    SetLastError(5173);
                    rt = lastError;
                }
            }
            else
            {
                return base.ErrorResponse(axis, data, response);
            }
            return rt;
        }

        protected virtual byte CalcBccEx(byte[] data)
        {
            byte bcc = 0;

            for (int i = 0; i < data.Length; i++)
            {
                bcc ^= data[i];
            }
            return bcc;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 335544320 + 1835008;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
