// Stand-in for UnityEngine.Matrix4x4 (Unity engine): 4x4 transform matrix (column vectors, m<row><column>).
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Matrix4x4 : IEquatable<Matrix4x4>
    {
        public float m00, m10, m20, m30;
        public float m01, m11, m21, m31;
        public float m02, m12, m22, m32;
        public float m03, m13, m23, m33;

        public static Matrix4x4 zero { get { return new Matrix4x4(); } }

        public static Matrix4x4 identity
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                m.m00 = 1f;
                m.m11 = 1f;
                m.m22 = 1f;
                m.m33 = 1f;
                return m;
            }
        }

        // Index runs down the columns, as in Unity: index = row + column * 4.
        public float this[int _index]
        {
            get
            {
                switch (_index)
                {
                    case 0: return m00;
                    case 1: return m10;
                    case 2: return m20;
                    case 3: return m30;
                    case 4: return m01;
                    case 5: return m11;
                    case 6: return m21;
                    case 7: return m31;
                    case 8: return m02;
                    case 9: return m12;
                    case 10: return m22;
                    case 11: return m32;
                    case 12: return m03;
                    case 13: return m13;
                    case 14: return m23;
                    case 15: return m33;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
            set
            {
                switch (_index)
                {
                    case 0: m00 = value; break;
                    case 1: m10 = value; break;
                    case 2: m20 = value; break;
                    case 3: m30 = value; break;
                    case 4: m01 = value; break;
                    case 5: m11 = value; break;
                    case 6: m21 = value; break;
                    case 7: m31 = value; break;
                    case 8: m02 = value; break;
                    case 9: m12 = value; break;
                    case 10: m22 = value; break;
                    case 11: m32 = value; break;
                    case 12: m03 = value; break;
                    case 13: m13 = value; break;
                    case 14: m23 = value; break;
                    case 15: m33 = value; break;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
        }

        public float this[int _row, int _column]
        {
            get { return this[_row + _column * 4]; }
            set { this[_row + _column * 4] = value; }
        }

        public static Matrix4x4 TRS(Vector3 _pos, Quaternion _q, Vector3 _s)
        {
            Vector3 cx = _q * new Vector3(_s.x, 0f, 0f);
            Vector3 cy = _q * new Vector3(0f, _s.y, 0f);
            Vector3 cz = _q * new Vector3(0f, 0f, _s.z);
            Matrix4x4 m = new Matrix4x4();
            m.m00 = cx.x; m.m10 = cx.y; m.m20 = cx.z;
            m.m01 = cy.x; m.m11 = cy.y; m.m21 = cy.z;
            m.m02 = cz.x; m.m12 = cz.y; m.m22 = cz.z;
            m.m03 = _pos.x; m.m13 = _pos.y; m.m23 = _pos.z;
            m.m33 = 1f;
            return m;
        }

        public Matrix4x4 inverse
        {
            get
            {
                // Gauss-Jordan elimination with partial pivoting on [this | I].
                double[,] a = new double[4, 8];
                for (int r = 0; r < 4; r++)
                {
                    for (int c = 0; c < 4; c++)
                    {
                        a[r, c] = this[r, c];
                    }
                    a[r, 4 + r] = 1.0;
                }
                for (int col = 0; col < 4; col++)
                {
                    int pivot = col;
                    for (int r = col + 1; r < 4; r++)
                    {
                        if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col]))
                        {
                            pivot = r;
                        }
                    }
                    if (Math.Abs(a[pivot, col]) < 1e-12)
                    {
                        return zero;
                    }
                    if (pivot != col)
                    {
                        for (int c = 0; c < 8; c++)
                        {
                            double t = a[col, c];
                            a[col, c] = a[pivot, c];
                            a[pivot, c] = t;
                        }
                    }
                    double inv = 1.0 / a[col, col];
                    for (int c = 0; c < 8; c++)
                    {
                        a[col, c] *= inv;
                    }
                    for (int r = 0; r < 4; r++)
                    {
                        if (r != col && a[r, col] != 0.0)
                        {
                            double f = a[r, col];
                            for (int c = 0; c < 8; c++)
                            {
                                a[r, c] -= f * a[col, c];
                            }
                        }
                    }
                }
                Matrix4x4 m = new Matrix4x4();
                for (int r = 0; r < 4; r++)
                {
                    for (int c = 0; c < 4; c++)
                    {
                        m[r, c] = (float)a[r, 4 + c];
                    }
                }
                return m;
            }
        }

        public Vector3 MultiplyPoint3x4(Vector3 _p)
        {
            return new Vector3(
                m00 * _p.x + m01 * _p.y + m02 * _p.z + m03,
                m10 * _p.x + m11 * _p.y + m12 * _p.z + m13,
                m20 * _p.x + m21 * _p.y + m22 * _p.z + m23);
        }

        public static Matrix4x4 operator *(Matrix4x4 _a, Matrix4x4 _b)
        {
            Matrix4x4 m = new Matrix4x4();
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                {
                    m[r, c] = _a[r, 0] * _b[0, c] + _a[r, 1] * _b[1, c] + _a[r, 2] * _b[2, c] + _a[r, 3] * _b[3, c];
                }
            }
            return m;
        }

        /// <summary>
        /// Compares all sixteen elements exactly, unlike Unity, whose == compares the four columns
        /// as Vector4 values and so lets them differ by a small tolerance.
        /// </summary>
        public static bool operator ==(Matrix4x4 _a, Matrix4x4 _b) { return _a.Equals(_b); }
        public static bool operator !=(Matrix4x4 _a, Matrix4x4 _b) { return !_a.Equals(_b); }

        public bool Equals(Matrix4x4 _other)
        {
            for (int i = 0; i < 16; i++)
            {
                if (!this[i].Equals(_other[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public override bool Equals(object _other) { return _other is Matrix4x4 && Equals((Matrix4x4)_other); }

        public override int GetHashCode()
        {
            int h = 17;
            for (int i = 0; i < 16; i++)
            {
                h = h * 31 + this[i].GetHashCode();
            }
            return h;
        }

        public override string ToString()
        {
            string s = "";
            for (int r = 0; r < 4; r++)
            {
                s += string.Format(CultureInfo.InvariantCulture, "{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n", this[r, 0], this[r, 1], this[r, 2], this[r, 3]);
            }
            return s;
        }
    }
}
