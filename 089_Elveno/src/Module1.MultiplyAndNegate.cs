internal partial class Module1 {
#if CORE_DISPATCHERS // out of the build (README): only the CoreExports routines below compile
  /// <summary>
  /// Checks that both arguments are column vectors of equal length, then dispatches. The uint
  /// passed to Raise marks which argument failed: 1 for a, 2 for b, and 4294967295 (uint.MaxValue)
  /// when the two arguments together are at fault. A 1×1 array passes these checks. An empty array
  /// passes only if it has one column.
  /// </summary>
  internal static Lorrevex.MatVal
  aax(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if ((a.Data.m_cols != 1)) {
      Mpl.Run.AppException.Raise("must be vector", ((uint)(1)));
    }
    
    if ((b.Data.m_cols != 1)) {
      Mpl.Run.AppException.Raise("must be vector", ((uint)(2)));
    }
    
    // The row check comes after both column checks, so a matrix argument is reported as the shape
    // error rather than as a size mismatch.
    if ((a.Data.m_rows != b.Data.m_rows)) {
      Mpl.Run.AppException.Raise("array size mismatch", ((uint)(4294967295)));
    }
    
    return aaz(a, b);
  }
  
  /// <summary>
  /// Dispatches on how the matrix is stored. Arrays with nested pointers are walked element by
  /// element. Otherwise m_iarr and the scalar's imaginary part choose the routine that works on the
  /// raw number data. The scalar is passed by ref to its num_val data.
  /// </summary>
  internal static Lorrevex.MatVal
  aay(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if (a.HasPtrs) {
      return aba(a, b);
    }
    
    if ((a.m_iarr == null)) {
      // A real scalar with ip == 0 and a matrix with null m_iarr go to the real-only routine. All
      // other combinations use routines that carry the imaginary part.
      if ((b.Data.ip == 0)) {
        return aat(a, ref b.Data);
      } else {
        return abb(a, ref b.Data);
      }
    } else {
      return abc(a, ref b.Data);
    }
  }
  
  /// <summary>
  /// Dispatches a pair of matrices. Only when neither holds nested pointers are the four flat
  /// combinations used, chosen by whether each m_iarr is null. If either side holds nested values,
  /// the element-wise walker is used.
  /// </summary>
  internal static Lorrevex.MatVal
  aaz(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if ((!a.HasPtrs && !b.HasPtrs)) {
      if ((a.m_iarr == null)) {
        if ((b.m_iarr == null)) {
          return abh(a, b);
        } else {
          return abe(a, b);
        }
      } else {
        if ((b.m_iarr == null)) {
          return abf(a, b);
        } else {
          return abg(a, b);
        }
      }
    }
    
    return abd(a, b);
  }
  
  /// <summary>
  /// Walks a nested array against one scalar. Element (i,j) of the result holds the result for
  /// element (i,j) of a, so the shape is kept. A nested array inside is handled recursively through
  /// aaw.
  /// </summary>
  internal static Lorrevex.MatVal
  aba(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal c = new Lorrevex.MatVal(rows, cols);
    for (int j = 0; (j < cols); ++j) {
      for (int i = 0; (i < rows); ++i) {
        object eltA = a.GetAt(i, j);
        object eltC = null;
        if ((eltA is Lorrevex.NumVal)) {
          eltC = abi(((Lorrevex.NumVal)(eltA)), ((Lorrevex.NumVal)(b)));
        } else {
          if ((eltA is Lorrevex.MatVal)) {
            eltC = aaw(((Lorrevex.MatVal)(eltA)), ((Lorrevex.NumVal)(b)));
          } else {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", ((uint)(2)));
          }
        }
      
        c.SetAt(i, j, eltC);
      }
    }
  
    return c;
  }
  
  /// <summary>
  /// Walks two arrays together. b is indexed with a's rows and cols, so b is expected to have the
  /// same shape. Scalar pairs combine directly. A mix of scalar and array broadcasts the scalar
  /// over the array. Two arrays recurse through aax, which checks for vectors.
  /// </summary>
  internal static Lorrevex.MatVal
  abd(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal c = new Lorrevex.MatVal(rows, cols);
    for (int j = 0; (j < cols); ++j) {
      for (int i = 0; (i < rows); ++i) {
        object eltA = a.GetAt(i, j);
        object eltB = b.GetAt(i, j);
        object eltC = null;
        if ((eltA is Lorrevex.NumVal)) {
          if ((eltB is Lorrevex.NumVal)) {
            eltC = aav(((Lorrevex.NumVal)(eltA)), ((Lorrevex.NumVal)(eltB)));
          } else {
            if ((eltB is Lorrevex.MatVal)) {
              // The array operand is passed first and the scalar second, even though the scalar
              // came from a. That is the argument order aaw takes.
              eltC = aaw(((Lorrevex.MatVal)(eltB)), ((Lorrevex.NumVal)(eltA)));
            } else {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", ((uint)(1)));
            }
          }
        } else {
          if ((eltA is Lorrevex.MatVal)) {
            if ((eltB is Lorrevex.NumVal)) {
              eltC = zx(((Lorrevex.MatVal)(eltA)), ((Lorrevex.NumVal)(eltB)));
            } else {
              if ((eltB is Lorrevex.MatVal)) {
                eltC = aax(((Lorrevex.MatVal)(eltA)), ((Lorrevex.MatVal)(eltB)));
              } else {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", ((uint)(1)));
              }
            }
          } else {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", ((uint)(2)));
          }
        }
      
        c.SetAt(i, j, eltC);
      }
    }
  
    return c;
  }
  
  internal static Lorrevex.MatVal
  abj(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if ((a.Data.m_cols != 1)) {
      Mpl.Run.AppException.Raise("must be vector", ((uint)(1)));
    }
    
    if ((b.Data.m_cols != 1)) {
      Mpl.Run.AppException.Raise("must be vector", ((uint)(2)));
    }
    
    if ((a.Data.m_rows != b.Data.m_rows)) {
      Mpl.Run.AppException.Raise("array size mismatch", ((uint)(4294967295)));
    }
    
    return abk(a, b);
  }
  
  internal static Lorrevex.MatVal
  abk(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if ((!a.HasPtrs && !b.HasPtrs)) {
      if ((a.m_iarr == null)) {
        if ((b.m_iarr == null)) {
          return aas(a, b);
        } else {
          return abm(a, b);
        }
      } else {
        if ((b.m_iarr == null)) {
          return abn(a, b);
        } else {
          return abo(a, b);
        }
      }
    }
    
    return abl(a, b);
  }
  
  /// <summary>
  /// Same walk as abd, but mixed scalar/array pairs check for a vector before the call. In those
  /// checks the error code is 2 whichever side the array came from.
  /// </summary>
  internal static Lorrevex.MatVal
  abl(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal c = new Lorrevex.MatVal(rows, cols);
    for (int j = 0; (j < cols); ++j) {
      for (int i = 0; (i < rows); ++i) {
        object eltA = a.GetAt(i, j);
        object eltB = b.GetAt(i, j);
        object eltC = null;
        if ((eltA is Lorrevex.NumVal)) {
          if ((eltB is Lorrevex.NumVal)) {
            eltC = abi(((Lorrevex.NumVal)(eltA)), ((Lorrevex.NumVal)(eltB)));
          } else {
            if ((eltB is Lorrevex.MatVal)) {
              if ((((Lorrevex.MatVal)(eltB)).Data.m_cols != 1)) {
                Mpl.Run.AppException.Raise("must be vector", ((uint)(2)));
              }
              
              eltC = aaa(((Lorrevex.MatVal)(eltB)), ((Lorrevex.NumVal)(eltA)));
            } else {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", ((uint)(1)));
            }
          }
        } else {
          if ((eltA is Lorrevex.MatVal)) {
            if ((eltB is Lorrevex.NumVal)) {
              if ((((Lorrevex.MatVal)(eltA)).Data.m_cols != 1)) {
                Mpl.Run.AppException.Raise("must be vector", ((uint)(2)));
              }
              
              eltC = aay(((Lorrevex.MatVal)(eltA)), ((Lorrevex.NumVal)(eltB)));
            } else {
              if ((eltB is Lorrevex.MatVal)) {
                eltC = abj(((Lorrevex.MatVal)(eltA)), ((Lorrevex.MatVal)(eltB)));
              } else {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", ((uint)(1)));
              }
            }
          } else {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", ((uint)(2)));
          }
        }
      
        c.SetAt(i, j, eltC);
      }
    }
  
    return c;
  }
  
  /// <summary>
  /// abp and abt both require a to be a column vector and then share abw. The scalar stays on the
  /// right.
  /// </summary>
  internal static Lorrevex.MatVal
  abp(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if ((a.Data.m_cols != 1)) {
      Mpl.Run.AppException.Raise("must be vector", ((uint)(1)));
    }
    
    return abw(a, b);
  }
  
  /// <summary>
  /// Scalar on the left. The operands are swapped to reach abx, which always takes the matrix
  /// first.
  /// </summary>
  internal static Lorrevex.MatVal
  abq(Lorrevex.NumVal a, Lorrevex.MatVal b)
  {
    if ((b.Data.m_cols != 1)) {
      Mpl.Run.AppException.Raise("must be vector", ((uint)(2)));
    }
    
    return abx(b, a);
  }
  
  internal static Lorrevex.MatVal
  abt(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if ((a.Data.m_cols != 1)) {
      Mpl.Run.AppException.Raise("must be vector", ((uint)(1)));
    }
    
    return abw(a, b);
  }
  
  internal static Lorrevex.MatVal
  abu(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if ((a.Data.m_cols != 1)) {
      Mpl.Run.AppException.Raise("must be vector", ((uint)(2)));
    }
    
    return abx(a, b);
  }
  
  internal static Lorrevex.MatVal
  abv(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if ((a.Data.m_cols != 1)) {
      Mpl.Run.AppException.Raise("must be vector", ((uint)(1)));
    }
    
    if ((b.Data.m_cols != 1)) {
      Mpl.Run.AppException.Raise("must be vector", ((uint)(2)));
    }
    
    if ((a.Data.m_rows != b.Data.m_rows)) {
      Mpl.Run.AppException.Raise("array size mismatch", ((uint)(4294967295)));
    }
    
    return aby(a, b);
  }
  
  /// <summary>
  /// Same storage dispatch as aay. When the array is flat, the scalar is real and m_iarr is null,
  /// the call goes to ack, which acp also uses.
  /// </summary>
  internal static Lorrevex.MatVal
  abw(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if (a.HasPtrs) {
      return abz(a, b);
    }
    
    if ((a.m_iarr == null)) {
      if ((b.Data.ip == 0)) {
        return ack(a, ref b.Data);
      } else {
        return aca(a, ref b.Data);
      }
    } else {
      return acb(a, ref b.Data);
    }
  }
  
  internal static Lorrevex.MatVal
  abx(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if (a.HasPtrs) {
      return acc(a, b);
    }
    
    if ((a.m_iarr == null)) {
      if ((b.Data.ip == 0)) {
        return acl(a, ref b.Data);
      } else {
        return acd(a, ref b.Data);
      }
    } else {
      return ace(a, ref b.Data);
    }
  }
  
  internal static Lorrevex.MatVal
  aby(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if ((!a.HasPtrs && !b.HasPtrs)) {
      if ((a.m_iarr == null)) {
        if ((b.m_iarr == null)) {
          return acj(a, b);
        } else {
          return acg(a, b);
        }
      } else {
        if ((b.m_iarr == null)) {
          return ach(a, b);
        } else {
          return aci(a, b);
        }
      }
    }
    
    return acf(a, b);
  }
  
  /// <summary>
  /// Element-wise walk over a nested array with a scalar on the right. Nested arrays go through
  /// abt, which requires a vector.
  /// </summary>
  internal static Lorrevex.MatVal
  abz(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal c = new Lorrevex.MatVal(rows, cols);
    for (int j = 0; (j < cols); ++j) {
      for (int i = 0; (i < rows); ++i) {
        object eltA = a.GetAt(i, j);
        object eltC = null;
        if ((eltA is Lorrevex.NumVal)) {
          eltC = abr(((Lorrevex.NumVal)(eltA)), ((Lorrevex.NumVal)(b)));
        } else {
          if ((eltA is Lorrevex.MatVal)) {
            eltC = abt(((Lorrevex.MatVal)(eltA)), ((Lorrevex.NumVal)(b)));
          } else {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", ((uint)(1)));
          }
        }
      
        c.SetAt(i, j, eltC);
      }
    }
  
    return c;
  }
  
  /// <summary>
  /// Like abz, but the scalar is on the left. Nested arrays go through abu, and failures are
  /// reported against argument 2.
  /// </summary>
  internal static Lorrevex.MatVal
  acc(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal c = new Lorrevex.MatVal(rows, cols);
    for (int j = 0; (j < cols); ++j) {
      for (int i = 0; (i < rows); ++i) {
        object eltA = a.GetAt(i, j);
        object eltC = null;
        if ((eltA is Lorrevex.NumVal)) {
          eltC = acm(((Lorrevex.NumVal)(eltA)), ((Lorrevex.NumVal)(b)));
        } else {
          if ((eltA is Lorrevex.MatVal)) {
            eltC = abu(((Lorrevex.MatVal)(eltA)), ((Lorrevex.NumVal)(b)));
          } else {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", ((uint)(2)));
          }
        }
      
        c.SetAt(i, j, eltC);
      }
    }
  
    return c;
  }
  
  /// <summary>
  /// Walks two arrays of matching shape. Nested arrays on either side must be vectors before they
  /// are broadcast against a scalar. The error numbers follow the side the bad element came from.
  /// </summary>
  internal static Lorrevex.MatVal
  acf(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal c = new Lorrevex.MatVal(rows, cols);
    for (int j = 0; (j < cols); ++j) {
      for (int i = 0; (i < rows); ++i) {
        object eltA = a.GetAt(i, j);
        object eltB = b.GetAt(i, j);
        object eltC = null;
        if ((eltA is Lorrevex.NumVal)) {
          if ((eltB is Lorrevex.NumVal)) {
            eltC = abr(((Lorrevex.NumVal)(eltA)), ((Lorrevex.NumVal)(eltB)));
          } else {
            if ((eltB is Lorrevex.MatVal)) {
              if ((((Lorrevex.MatVal)(eltB)).Data.m_cols != 1)) {
                Mpl.Run.AppException.Raise("must be vector", ((uint)(2)));
              }
              
              // Scalar from a, array from b: abx is the scalar-on-the-left routine.
              eltC = abx(((Lorrevex.MatVal)(eltB)), ((Lorrevex.NumVal)(eltA)));
            } else {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", ((uint)(2)));
            }
          }
        } else {
          if ((eltA is Lorrevex.MatVal)) {
            if ((eltB is Lorrevex.NumVal)) {
              if ((((Lorrevex.MatVal)(eltA)).Data.m_cols != 1)) {
                Mpl.Run.AppException.Raise("must be vector", ((uint)(1)));
              }
              
              eltC = abw(((Lorrevex.MatVal)(eltA)), ((Lorrevex.NumVal)(eltB)));
            } else {
              if ((eltB is Lorrevex.MatVal)) {
                eltC = abv(((Lorrevex.MatVal)(eltA)), ((Lorrevex.MatVal)(eltB)));
              } else {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", ((uint)(2)));
              }
            }
          } else {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", ((uint)(1)));
          }
        }
      
        c.SetAt(i, j, eltC);
      }
    }
  
    return c;
  }
  
  internal static Lorrevex.MatVal
  acn(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if ((a.Data.m_cols != 1)) {
      Mpl.Run.AppException.Raise("must be vector", ((uint)(2)));
    }
    
    return acp(a, b);
  }
  
  internal static Lorrevex.MatVal
  aco(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if ((a.Data.m_cols != 1)) {
      Mpl.Run.AppException.Raise("must be vector", ((uint)(1)));
    }
    
    if ((b.Data.m_cols != 1)) {
      Mpl.Run.AppException.Raise("must be vector", ((uint)(2)));
    }
    
    if ((a.Data.m_rows != b.Data.m_rows)) {
      Mpl.Run.AppException.Raise("array size mismatch", ((uint)(4294967295)));
    }
    
    return acq(a, b);
  }
  
  /// <summary>
  /// Storage dispatch for the scalar-on-the-right routines that acn, acr and adc reach.
  /// </summary>
  internal static Lorrevex.MatVal
  acp(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if (a.HasPtrs) {
      return acr(a, b);
    }
    
    if ((a.m_iarr == null)) {
      if ((b.Data.ip == 0)) {
        return ack(a, ref b.Data);
      } else {
        return acs(a, ref b.Data);
      }
    } else {
      return act(a, ref b.Data);
    }
  }
  
  internal static Lorrevex.MatVal
  acq(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if ((!a.HasPtrs && !b.HasPtrs)) {
      if ((a.m_iarr == null)) {
        if ((b.m_iarr == null)) {
          return acy(a, b);
        } else {
          return acv(a, b);
        }
      } else {
        if ((b.m_iarr == null)) {
          return acw(a, b);
        } else {
          return acx(a, b);
        }
      }
    }
    
    return acu(a, b);
  }
  
  internal static Lorrevex.MatVal
  acr(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal c = new Lorrevex.MatVal(rows, cols);
    for (int j = 0; (j < cols); ++j) {
      for (int i = 0; (i < rows); ++i) {
        object eltA = a.GetAt(i, j);
        object eltC = null;
        if ((eltA is Lorrevex.NumVal)) {
          eltC = acz(((Lorrevex.NumVal)(eltA)), ((Lorrevex.NumVal)(b)));
        } else {
          if ((eltA is Lorrevex.MatVal)) {
            eltC = acn(((Lorrevex.MatVal)(eltA)), ((Lorrevex.NumVal)(b)));
          } else {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", ((uint)(2)));
          }
        }
      
        c.SetAt(i, j, eltC);
      }
    }
  
    return c;
  }
  
  /// <summary>
  /// Pairwise walk that uses acm for scalar pairs and aco for vector pairs.
  /// </summary>
  internal static Lorrevex.MatVal
  acu(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal c = new Lorrevex.MatVal(rows, cols);
    for (int j = 0; (j < cols); ++j) {
      for (int i = 0; (i < rows); ++i) {
        object eltA = a.GetAt(i, j);
        object eltB = b.GetAt(i, j);
        object eltC = null;
        if ((eltA is Lorrevex.NumVal)) {
          if ((eltB is Lorrevex.NumVal)) {
            eltC = acm(((Lorrevex.NumVal)(eltA)), ((Lorrevex.NumVal)(eltB)));
          } else {
            if ((eltB is Lorrevex.MatVal)) {
              eltC = acn(((Lorrevex.MatVal)(eltB)), ((Lorrevex.NumVal)(eltA)));
            } else {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", ((uint)(1)));
            }
          }
        } else {
          if ((eltA is Lorrevex.MatVal)) {
            if ((eltB is Lorrevex.NumVal)) {
              eltC = abu(((Lorrevex.MatVal)(eltA)), ((Lorrevex.NumVal)(eltB)));
            } else {
              if ((eltB is Lorrevex.MatVal)) {
                eltC = aco(((Lorrevex.MatVal)(eltA)), ((Lorrevex.MatVal)(eltB)));
              } else {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", ((uint)(1)));
              }
            }
          } else {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", ((uint)(2)));
          }
        }
      
        c.SetAt(i, j, eltC);
      }
    }
  
    return c;
  }
  
  /// <summary>
  /// ada and adb dispatch to acj when both arrays are flat and have null m_iarr, the same routine
  /// aby uses.
  /// </summary>
  internal static Lorrevex.MatVal
  ada(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if ((a.Data.m_cols != 1)) {
      Mpl.Run.AppException.Raise("must be vector", ((uint)(1)));
    }
    
    if ((b.Data.m_cols != 1)) {
      Mpl.Run.AppException.Raise("must be vector", ((uint)(2)));
    }
    
    if ((a.Data.m_rows != b.Data.m_rows)) {
      Mpl.Run.AppException.Raise("array size mismatch", ((uint)(4294967295)));
    }
    
    return adb(a, b);
  }
  
  internal static Lorrevex.MatVal
  adb(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if ((!a.HasPtrs && !b.HasPtrs)) {
      if ((a.m_iarr == null)) {
        if ((b.m_iarr == null)) {
          return acj(a, b);
        } else {
          return ade(a, b);
        }
      } else {
        if ((b.m_iarr == null)) {
          return adf(a, b);
        } else {
          return adg(a, b);
        }
      }
    }
    
    return adc(a, b);
  }
  
  /// <summary>
  /// Walk that recurses back into ada for nested vector pairs. This lets nesting of any depth be
  /// processed.
  /// </summary>
  internal static Lorrevex.MatVal
  adc(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    int rows = a.Data.m_rows;
    int cols = a.Data.m_cols;
    Lorrevex.MatVal c = new Lorrevex.MatVal(rows, cols);
    for (int j = 0; (j < cols); ++j) {
      for (int i = 0; (i < rows); ++i) {
        object eltA = a.GetAt(i, j);
        object eltB = b.GetAt(i, j);
        object eltC = null;
        if ((eltA is Lorrevex.NumVal)) {
          if ((eltB is Lorrevex.NumVal)) {
            eltC = acz(((Lorrevex.NumVal)(eltA)), ((Lorrevex.NumVal)(eltB)));
          } else {
            if ((eltB is Lorrevex.MatVal)) {
              if ((((Lorrevex.MatVal)(eltB)).Data.m_cols != 1)) {
                Mpl.Run.AppException.Raise("must be vector", ((uint)(2)));
              }
              
              eltC = abx(((Lorrevex.MatVal)(eltB)), ((Lorrevex.NumVal)(eltA)));
            } else {
              Mpl.Run.AppException.Raise("must be a scalar or a vector", ((uint)(1)));
            }
          }
        } else {
          if ((eltA is Lorrevex.MatVal)) {
            if ((eltB is Lorrevex.NumVal)) {
              if ((((Lorrevex.MatVal)(eltA)).Data.m_cols != 1)) {
                Mpl.Run.AppException.Raise("must be vector", ((uint)(2)));
              }
              
              eltC = acp(((Lorrevex.MatVal)(eltA)), ((Lorrevex.NumVal)(eltB)));
            } else {
              if ((eltB is Lorrevex.MatVal)) {
                eltC = ada(((Lorrevex.MatVal)(eltA)), ((Lorrevex.MatVal)(eltB)));
              } else {
                Mpl.Run.AppException.Raise("must be a scalar or a vector", ((uint)(1)));
              }
            }
          } else {
            Mpl.Run.AppException.Raise("must be a scalar or a vector", ((uint)(2)));
          }
        }
      
        c.SetAt(i, j, eltC);
      }
    }
  
    return c;
  }
  
#endif
  internal static void
  mcmult(ref Lorrevex.num_val r, ref Lorrevex.num_val a, ref Lorrevex.num_val b)
  {
    // Product formula for complex numbers: (a.rp + i·a.ip)(b.rp + i·b.ip). For a real a, the a.ip
    // terms are skipped because they would only add zeros. Example: (1+2i)(3+4i) gives rr = 3, ri
    // = 2·3 + 1·4 = 10, r.rp = 3 − 2·4 = −5, so the result is −5+10i.
    double rr = (a.rp * b.rp);
    if ((a.ip == 0)) {
      if ((b.ip == 0)) {
        // Both operands are real, so the imaginary part is set to exactly zero. Later checks of
        // the form ip == 0 then choose the real-only paths.
        r.rp = rr;
        r.ip = 0;
      } else {
        // a.ip is zero on this path, so the imaginary part is just a.rp·b.ip and the a.ip·b.rp
        // term is left out. Example: 2·(3+4i) = 6+8i.
        r.ip = (a.rp * b.ip);
        r.rp = rr;
      }
    } else {
      // Both parts are computed before anything is stored. If r refers to the same storage as a or
      // b, writing r.rp first would change an operand that is still needed.
      double ri = ((a.ip * b.rp) + (a.rp * b.ip));
      r.rp = (rr - (a.ip * b.ip));
      r.ip = ri;
    }
  }
#if CORE_DISPATCHERS
  
  internal static void
  adh(ref Lorrevex.num_val r, ref Lorrevex.num_val a)
  {
    // Negates both parts. Negating zero gives negative zero, and negative zero still compares
    // equal to 0.
    r.rp = -a.rp;
    r.ip = -a.ip;
  }
  
  /// <summary>
  /// Unary element-wise operation. Arrays that hold nested values go to the per-element walker.
  /// Flat arrays go to a routine chosen by whether m_iarr is null.
  /// </summary>
  internal static Lorrevex.MatVal
  adi(Lorrevex.MatVal a)
  {
    if (a.HasPtrs) {
      return adk(a);
    }
    
    if ((a.m_iarr == null)) {
      return adm(a);
    } else {
      return adl(a);
    }
  }
  
  /// <summary>
  /// Builds a result of the same shape and fills it column by column. Each element is either a
  /// scalar or a nested array.
  /// </summary>
  internal static Lorrevex.MatVal
  adk(Lorrevex.MatVal x)
  {
    int nr = x.Data.m_rows;
    int nc = x.Data.m_cols;
    Lorrevex.MatVal a = new Lorrevex.MatVal(nr, nc);
    for (int j = 0; (j < nc); ++j) {
      for (int i = 0; (i < nr); ++i) {
        object eltX = x.GetAt(i, j);
        object eltA = null;
        if ((eltX is Lorrevex.NumVal)) {
          eltA = adj(((Lorrevex.NumVal)(eltX)));
        } else {
          if ((eltX is Lorrevex.MatVal)) {
            // A nested array is handled by a recursive call to adi. Each nested level therefore
            // picks its own storage path.
            eltA = adi(((Lorrevex.MatVal)(eltX)));
          } else {
            // The error code 1 points at the single operand.
            Mpl.Run.AppException.Raise("must be a scalar or a matrix", ((uint)(1)));
          }
        }
      
        a.SetAt(i, j, eltA);
      }
    }
  
    return a;
  }
  
  /// <summary>
  /// adn and adq both check a and then call adt. ado swaps its operands so the matrix comes first
  /// for adu.
  /// </summary>
  internal static Lorrevex.MatVal
  adn(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if ((a.Data.m_cols != 1)) {
      Mpl.Run.AppException.Raise("must be vector", ((uint)(1)));
    }
    
    return adt(a, b);
  }
  
  internal static Lorrevex.MatVal
  ado(Lorrevex.NumVal a, Lorrevex.MatVal b)
  {
    if ((b.Data.m_cols != 1)) {
      Mpl.Run.AppException.Raise("must be vector", ((uint)(2)));
    }
    
    return adu(b, a);
  }
  
  internal static Lorrevex.MatVal
  adq(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if ((a.Data.m_cols != 1)) {
      Mpl.Run.AppException.Raise("must be vector", ((uint)(1)));
    }
    
    return adt(a, b);
  }
  
  internal static Lorrevex.MatVal
  adr(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if ((a.Data.m_cols != 1)) {
      Mpl.Run.AppException.Raise("must be vector", ((uint)(2)));
    }
    
    return adu(a, b);
  }
  
  internal static Lorrevex.MatVal
  ads(Lorrevex.MatVal a, Lorrevex.MatVal b)
  {
    if ((a.Data.m_cols != 1)) {
      Mpl.Run.AppException.Raise("must be vector", ((uint)(1)));
    }
    
    if ((b.Data.m_cols != 1)) {
      Mpl.Run.AppException.Raise("must be vector", ((uint)(2)));
    }
    
    if ((a.Data.m_rows != b.Data.m_rows)) {
      Mpl.Run.AppException.Raise("array size mismatch", ((uint)(4294967295)));
    }
    
    return adv(a, b);
  }
  
  /// <summary>
  /// Same dispatch rule as abw and acp: nested storage is walked, and flat storage goes by m_iarr
  /// and the scalar's imaginary part.
  /// </summary>
  internal static Lorrevex.MatVal
  adt(Lorrevex.MatVal a, Lorrevex.NumVal b)
  {
    if (a.HasPtrs) {
      return adw(a, b);
    }
    
    if ((a.m_iarr == null)) {
      if ((b.Data.ip == 0)) {
        return aeh(a, ref b.Data);
      } else {
        return adx(a, ref b.Data);
      }
    } else {
      return ady(a, ref b.Data);
    }
  }
#endif
}
