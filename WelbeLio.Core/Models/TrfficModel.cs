/*
 * Holds structs whose MarshalAs attributes fix each field's native type, so they can be passed to
 * unmanaged code. They cover areas and their points, polygons, car size, grid bounds, path
 * segments and traffic points. I4 marks a signed 32-bit native field, U4 an unsigned one and R4 a
 * 4-byte float.
 */
using System;
using System.Runtime.InteropServices;

namespace WelbeLio.Core.Models
{
    public class TrfficModel
    {
        public struct Area
        {
            [MarshalAs(UnmanagedType.I4)]
            public int ID;
            [MarshalAs(UnmanagedType.I4)]
            public int N;
            /// <summary>
            /// ByValArray with SizeConst 10 makes the native struct carry ten AreaPoints inline.
            /// The managed array must hold exactly ten elements, otherwise marshalling fails,
            /// whatever N is set to.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public AreaPoint[] a;
        }

        public struct AreaPoint
        {
            [MarshalAs(UnmanagedType.I4)]
            public int x;
            [MarshalAs(UnmanagedType.I4)]
            public int y;
        }

        public struct AreaRange
        {
            /// <summary>
            /// These int fields are marshalled as U4, so the native side reads the same 32 bits as
            /// unsigned. For example, -1 arrives as 4294967295. The same applies to every U4 field
            /// below.
            /// </summary>
            [MarshalAs(UnmanagedType.U4)]
            public int ID;
            [MarshalAs(UnmanagedType.U4)]
            public int Range;
        }

        public struct CarSize
        {
            [MarshalAs(UnmanagedType.U4)]
            public int Car_length;
            [MarshalAs(UnmanagedType.U4)]
            public int Car_width;
            [MarshalAs(UnmanagedType.U4)]
            public int LF;
            [MarshalAs(UnmanagedType.U4)]
            public int LB;
            [MarshalAs(UnmanagedType.U4)]
            public int Protection_distance;
        }

        public struct GridSize
        {
            [MarshalAs(UnmanagedType.I4)]
            public int Min_x;
            [MarshalAs(UnmanagedType.I4)]
            public int Min_y;
            [MarshalAs(UnmanagedType.I4)]
            public int Max_x;
            [MarshalAs(UnmanagedType.I4)]
            public int Max_y;
        }

        public struct Polygons
        {
            [MarshalAs(UnmanagedType.I4)]
            public int sides_num;
            /// <summary>
            /// This is an inline array of 255 TrfficPoint entries stored next to sides_num. The
            /// managed array must still hold 255 elements for marshalling, even when fewer sides
            /// are in use.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public TrfficPoint[] a;
        }

        public struct TrfficLinePath
        {
            [MarshalAs(UnmanagedType.Struct)]
            public TrfficPoint start;
            /// <summary>
            /// The start and end points are embedded by value, so each TrfficLinePath carries two
            /// full TrfficPoint layouts.
            /// </summary>
            [MarshalAs(UnmanagedType.Struct)]
            public TrfficPoint end;
            [MarshalAs(UnmanagedType.U4)]
            public int direction;
            [MarshalAs(UnmanagedType.U4)]
            public int forward;
            [MarshalAs(UnmanagedType.U4)]
            public int PathID;
            [MarshalAs(UnmanagedType.U4)]
            public int Monopoly;
        }

        public struct TrfficPoint
        {
            [MarshalAs(UnmanagedType.U4)]
            public int x;
            [MarshalAs(UnmanagedType.U4)]
            public int y;
            [MarshalAs(UnmanagedType.R4)]
            public float angel;
            [MarshalAs(UnmanagedType.U4)]
            public int ID;
            [MarshalAs(UnmanagedType.U4)]
            public int PathID;
            [MarshalAs(UnmanagedType.U4)]
            public int index;
        }
    }
}
