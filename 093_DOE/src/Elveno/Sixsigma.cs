/*
 * Validates user-supplied design-of-experiments matrices and arguments, then hands them to the DOE
 * classes that build designs, fit models and draw plots, returning their MatVal, NumVal or
 * Function results. Design matrices share one layout, checked by the verify helpers: row 0 holds
 * string headers, column 0 run numbers, column 1 block numbers, and columns 2 onward factor
 * levels, with one data row per run. The analysis entry points first run a verify helper and
 * verifyBlocking, so a malformed layout raises an AppException before any DOE object is created.
 * Optional arguments arrive as null, and their runtime type selects between constructor or method
 * overloads.
 */
namespace Elveno
{
  using System;

  using Mpl.Run;
  using Lorrevex;

  //mpl line 332
    public struct Sixsigma
  {
    //utilities

    public static MatVal verifyGeneralDMatrixFormat(object arg1)
    {
      //line 340
      MatVal A = new MatVal(Utl.as_matrix(arg1, 1));
      //line 341
      if (A.HasImag)
      {
        // Complex data is refused outright, before the layout is inspected.
        AppException.Raise("must be real", 1);
      }
      //line 342
      for (int j = 0; j < A.Cols; j++)
      {
        //line 343
        if (!(A.GetAt(0, j) is string))
        {
          // Every cell of row 0 must be a string header, so a matrix whose first row is numeric
          // fails here.
          AppException.Raise("matrix format error", 1);
        }
      }
        //line 345
      if (!A.SubMatrix(1, (uint)A.Rows, 0, 2).IsRealMatrix)
      {
        // SubMatrix(1, Rows, 0, 2) takes data rows 1 to Rows-1 of columns 0 and 1, so its end
        // bounds are exclusive. The run and block columns must be entirely real.
        AppException.Raise("run and block columns must be integers", 1);
      }
      //line 347
      for (int j = 2; j < A.Cols; j++)
      {
        //line 348
        if (!A.SubMatrix(1, (uint)A.Rows, (uint)j, (uint)(j + 1)).IsRealVector)
        {
          // A factor column that is not a real vector passes only if every data cell in it is a
          // string. A column of text level labels is accepted, but a column mixing numbers and
          // text is refused.
          for (int i = 1; i < A.Rows; i++)
          {
            //line 349
            if (!(A.GetAt(i, j) is string))
            {
              AppException.Raise("levels must be all strings or numeric", 1);
            }
          }
        }
      }
      //line 351
      return A;
    }
    //line 351

    //line 357
    public static MatVal verifyNumericDMatrixFormat(object arg1)
    {
      //line 359
      MatVal A = new MatVal(Utl.as_matrix(arg1, 1));
      //line 360
      if (A.HasImag)
      {
        AppException.Raise("must be real", 1);
      }
      //line 361
      for (int j = 0; j < A.Cols; j++)
      {
        //line 362
        if (!(A.GetAt(0, j) is string))
        {
          AppException.Raise("matrix format error", 1);
        }
      }
        //line 364
      if (!A.SubMatrix(1, (uint)A.Rows, 0, (uint)A.Cols).IsRealMatrix)
      {
        // Unlike the general check, every data column must be real, factor levels included, so
        // text level labels are refused here.
        AppException.Raise("must be real", 1);
      }
      //line 365
      return A;
    }
    //line 366

    //line 371
    public static MatVal verify2LCodedDMatrix(object arg1)
    {
      //line 373
      MatVal A = verifyNumericDMatrixFormat(arg1);
      //line 374
      for (int j = 2; j < A.Cols; j++)
      {
        //line 375
        for (int i = 1; i < A.Rows; i++)
        {
          //line 376
          double t = A.get_real(i, j);
          //line 377
          if (t != -1 && t != 1)
          {
            // Columns 2 onward must hold exactly -1 or +1 in every data row. A 0 center point or
            // any other value fails, e.g. a run with levels (1, -1, 0) raises here.
            AppException.Raise("must be 2 level -1/+1 coded matrix", 1);
          }
        }
      }
      //line 379
      return A;
    }
    //line 380

    //line 383
    private static int[] verifyBlocking(MatVal A)
    {
      //line 385
      if (!A.SubMatrix(1, (uint)A.Rows, 1, 2).IsRealMatrix)
      {
        // Column 1 of the data rows holds the block number of each run and must be real.
        AppException.Raise("invalid blocking", 1);
      }
      //line 387
      int[] blocks = new int[A.Rows - 1];
      // Ends as the largest block number seen, which is taken as the block count.
      int nblocks = 0;
      //line 389
      for (int i = 1; i < A.Rows; i++)
      {
        // Reads column 1 straight from the column-major backing array: column 1 starts Anr entries
        // past Offset, and row i sits i entries further on. The value is truncated to int.
        blocks[i - 1] = (int)A.m_rarr[A.Anr + i + A.Offset];
        //line 390
        if (blocks[i - 1] <= 0)
        {
          // Block numbers start at 1; zero or negative values are refused.
          AppException.Raise("invalid blocking", 1);
        }
        //line 391
        nblocks = Math.Max(nblocks, blocks[i - 1]);
      }
      //line 393
      int nrows = A.Rows - 1;
      //line 394
      if (nrows % nblocks != 0)
      {
        // Blocks must be equal-sized, so the run count must divide evenly by the block count; e.g.
        // 7 runs with block numbers up to 2 fails.
        AppException.Raise("invalid blocking", 1);
      }
      //line 396
      int bsize = nrows / nblocks;
      //line 397
      for (int k = 1; k <= nblocks; k++)
      {
        for (int j = 0; j < bsize; j++)
        {
          // Index of the j-th run of block k, so runs must come in contiguous ascending blocks.
          // E.g. 6 runs with nblocks 2 give bsize 3 and require exactly 1,1,1,2,2,2, so
          // 1,2,1,2,1,2 fails.
          int i = j + (k - 1) * bsize;
          //line 398
          if (blocks[i] != k)
          {
            AppException.Raise("invalid blocking", 1);
          }
        }
      }

      // Returns {block count, runs per block}. A value of 1 in element 0 marks an unblocked
      // design, which foldover and Block require.
      return new int[] { nblocks, bsize };
    }
    //line 401

    //line 407
    public static MatVal randomize(object arg1)
    {
      //line 408
      MatVal A = new MatVal(Utl.as_matrix(arg1, 1));
      //line 410
      if (A.HasImag)
      {
        AppException.Raise("must be real", 1);
      }
      //line 411
      if (A.Cols < 3)
      {
        // Needs the run and block columns plus at least one factor column.
        AppException.Raise("must have at least three columns", 1);
      }
      //line 412
      int[] BL = verifyBlocking(A);
      // verifyBlocking guarantees contiguous, equal-sized blocks, so each block can be shuffled as
      // its own slice of bsize rows.
      int nblocks = BL[0];
      int bsize = BL[1];

      Random r = new Random();

      //line 414
      for (int j = 0; j < nblocks; j++)
      {
        //line 415
        for (int i = 0; i < bsize - 1; i++)
        {
          // Fisher–Yates step: Next(i, bsize) picks a position from i to bsize-1 inclusive within
          // the block, so every ordering of the block is reachable; e.g. bsize 4 and i 1 pick k
          // from 1, 2 or 3.
          int k = r.Next(i, bsize);
          //line 416
          if (i != k)
          {
            // Converts block-relative positions to matrix rows: the 1 skips the header row and
            // j*bsize is where block j begins, e.g. block 1 of size 4 with i 2 gives row 7.
            int i1 = 1 + i + j * bsize;
            int i2 = 1 + k + j * bsize;
            //line 417
            for (int v = 0; v < A.Cols; v++)
            {
              //line 418
              if (v != 1)
              {
                // Swaps the two rows in every column except column 1, so run numbers and factor
                // levels move together while block labels stay in place; within one block those
                // labels are equal anyway.
                object tmp1 = A.GetAt(i1, v);
                object tmp2 = A.GetAt(i2, v);
                A.SetAt(i2, v, tmp1);
                A.SetAt(i1, v, tmp2);
              }
            }
          }
        }
      }
        //line 420
      return A;
    }
    //line 420

    //line 427
    public static MatVal fullfact(object arg1, object arg2)
    {
      //line 429
      int nfactors = (int)Utl.as_pint(arg1, 1);
      //line 430
      MatVal design;

      //line 431
      if (arg2 != null)
      {
        // Holds one level count per factor, filled from either a scalar or a vector argument.
        int[] levels = new int[nfactors];
        //line 433
        if (arg2 is NumVal)
        {
          // A scalar gives every factor the same number of levels, e.g. nfactors 3 and a value of
          // 2 give {2, 2, 2}.
          int n = (int)Utl.as_pint(arg2, 2);
          //line 435
          for (int i = 0; i < nfactors; i++)
          {
            levels[i] = n;
          }
        }
        //line 436
        else if (arg2 is MatVal)
        {
          MatVal v = Utl.as_ivector(arg2, 2);
          //line 438
          if (v.Rows != nfactors)
          {
            // The vector must have exactly one entry per factor.
            AppException.Raise("wrong size vector", 2);
          }
          for (int i = 0; i < nfactors; i++)
          {
            // Reads the vector's backing array from its offset; entries are truncated to int.
            levels[i] = (int)v.m_rarr[i + v.m_offset];
          }
        }
        //line 441
        else
        {
          AppException.Raise("must be an integer or a vector", 2);
        }
        //line 443
        DOE.Permutations p = new DOE.Permutations(nfactors, levels);
        p.getDesignMatrix(out design);
      }
      else //line 447
      {
        // Without a level argument, only the factor count is passed to Permutations.
        DOE.Permutations p = new DOE.Permutations(nfactors);
        p.getDesignMatrix(out design);
      }
        //line 450
      return design;
    }
    //line 450

    //### fractfact
    //line 454
    public static MatVal fractfact(object arg1, object arg2)
    {
      //line 456
      if (arg1 is string)
      {
        // A generator string fully defines the design, so a second argument is refused alongside
        // it.
        if (arg2 != null)
        {
          AppException.Raise("argument not allowed", 2);
        }

        string cgen = arg1 as string;
        // An empty generator string is refused before it reaches FractFact. The same check recurs
        // in each entry point below that takes a string.
        if ((arg1 as string).Equals(""))
        {
          AppException.Raise("invalid argument", 1);
        }
        MatVal design;
        //line 464
        DOE.FractFact fractfact = new DOE.FractFact(cgen);
        fractfact.getDesignMatrix(out design);
        //line 465
        return design;
      }

      // Otherwise arg1 is read as the factor count and arg2 as the requested resolution, both
      // positive integers.
      uint nfactors = Utl.as_pint(arg1, 1, "must be positive integer or string");
      int res = (int)Utl.as_pint(arg2, 2);
      MatVal design2;
      DOE.FractFact fractfact2 = new DOE.FractFact((int)nfactors, res);
      fractfact2.getDesignMatrix(out design2);
      //line 468
      return design2;
    }

    //### foldover
    //line 474
    public static MatVal foldover(object arg1, object arg2)
    {
      //line 476
      MatVal A = verify2LCodedDMatrix(arg1);
      //line 477
      int n = (A.Cols - 2);
      // n counts the factor columns and m the data rows; the header row is excluded.
      int m = A.Rows - 1;
      //line 478
      double res = Math.Log( (Math.Pow(2d, n) / m)) / Math.Log(2.0d);
      // res is log2(2^n / m), the fraction exponent p of a 2^(n-p) design; e.g. n 5 and m 8 give
      // res 2. resp_I truncates res and resp_III rounds it, so a value such as 1.9999999 from
      // floating-point error still gives the expected run count of 8 through one of them.
      int resp_I = (1 << (n - (int)res));
      int resp_III = (1 << (n - (int)(res + 0.5)));
      //line 479
      if (res == 0 || (m != resp_I && m != resp_III))
      {
        // res 0 means a full factorial (m equals 2^n). A run count that is not 2^(n-p) is refused
        // too, e.g. 12 runs of 5 factors give res of about 1.42, and both candidates are 16.
        AppException.Raise("must be a fractional factorial design", 1);
      }
      // Blocked designs are refused, because the folded half is itself written as a second block
      // below.
      if (verifyBlocking(A)[0] != 1)
      {
        AppException.Raise("must be unblocked 2 level coded fractfact design", 1);
      }
      //line 480
      MatVal D = new MatVal(2 * A.Rows - 1, A.Cols);
      //line 481
      for (int j = 0; j < A.Cols; j++)
      {
        //line 482
        D.SetAt(0, j, A.GetAt(0, j));
      }

      // gen holds one sign per factor for the folded half: -1 flips the factor and +1 keeps it. By
      // default every factor is flipped, giving a full foldover.
      int[] gen = new int[A.Cols - 2];

      //handle last argument
      for (int k = 0; k < A.Cols - 2; k++) gen[k] = -1;
      //line 484
      if (arg2 != null)
      {
        //line 485
        if (!(arg2 is string))
        {
          AppException.Raise("must be string", 2);
        }

        // With a factor list, the listed entries are set to 1 and then all signs are negated, so
        // only the named factors are flipped. E.g. three factors with the first one listed give
        // {-1, 1, 1}, and listing a factor twice has no further effect.
        string cgen = (arg2 as string);
        //line 486
        if ((arg2 as string).Equals(""))
        {
          AppException.Raise("invalid argument", 2);
        }
        //line 487
        string[] tokens = cgen.Split(new char[] { ' ', ',', '\t', ':', ';', }, StringSplitOptions.RemoveEmptyEntries);
        int nsymb = 0;
        //line 488
        foreach (string symb in tokens)
        {
          // Upper-cases each token in place; the loop visits every element, so nsymb ends equal to
          // tokens.Length.
          tokens[nsymb++] = symb.ToUpper();
        }
        //line 490
        DOE.Utils u = new DOE.Utils();
        //line 491
        for (int k = 0; k < tokens.Length; k++)
        {
          int[] inds;
          //line 493
          if (!u.getGenIndices(tokens[k], out inds) || inds.Length > 1 || inds[0] >= A.Cols - 2)
          {
            // Each token must resolve to exactly one existing factor. An unknown symbol, a token
            // resolving to more than one index, or an index past the last factor column is
            // refused.
            AppException.Raise("invalid factor", 2);
          }
          //line 494
          gen[inds[0]] = 1;
        }
        //line 496
        for (int i = 0; i < A.Cols - 2; i++)
        {
          //line 497
          gen[i] = -gen[i];
        }
      }
      //line 512
      for (int i = 1; i < A.Rows; i++)
      {
        // D is filled directly in its backing array, column-major with stride D.Anr. Column 0 gets
        // run numbers 1 to 2m, so the folded runs continue the numbering, e.g. 9 to 16 when m is
        // 8.
        D.m_rarr[i] = i;
        D.m_rarr[i + m] = i + m;
        // Column 1 marks the original runs as block 1 and the folded runs as block 2.
        D.m_rarr[i + D.Anr] =  1d;
        D.m_rarr[i + m + D.Anr] =  2d;
      }
      for (int j = 2; j < A.Cols; j++)
      {
        for (int i = 1; i < A.Rows; i++)
        {
          D.m_rarr[i + j * D.Anr] = A.get_real(i, j);
          // Folded row i+m is original row i with each factor multiplied by its gen sign.
          D.m_rarr[i + m + j * D.Anr] = gen[j - 2] * D.m_rarr[i + j * D.Anr];
        }
      }
      return D;
    }

    //### fractresoln
    //line 522
    public static NumVal fractresoln(object arg1)
    {
      //line 524
      if (!(arg1 is string))
      {
        AppException.Raise("must be string", 1);
      }

      // Builds the design from the generator string only to read back its resolution, which is
      // returned as a scalar.
      string cgen = (arg1 as string);
      //line 526
      if ((arg1 as string).Equals(""))
      {
        AppException.Raise("invalid argument", 1);
      }
      //line 527
      DOE.FractFact fractfact = new DOE.FractFact(cgen);
      //line 529
      return new NumVal(fractfact.getResolution());
    }

    //### fractruns
    //line 533
    public static NumVal fractruns(object arg1)
    {
      //line 535
      if (!(arg1 is string))
      {
        AppException.Raise("must be string", 1);
      }

      // Same validation as fractresoln, but returns the design's run count instead.
      string cgen = (arg1 as string);
      //line 537
      if ((arg1 as string).Equals(""))
      {
        AppException.Raise("invalid argument", 1);
      }
      //line 538
      DOE.FractFact fractfact = new DOE.FractFact(cgen);
      //line 541
      return new NumVal(fractfact.nruns);
    }

    //### fractalias
    //line 552
    public static MatVal fractalias(object arg1, object arg2, object arg3)
    {
      //line 555
      if (!(arg1 is string))
      {
        AppException.Raise("must be string", 1);
      }

      string cgen = (arg1 as string);

      //line 557
      if (!(arg2 is string))
      {
        AppException.Raise("must be string", 2);
      }

      //line 559
      int ord = 0;
      //line 560
      if (arg3 == null)
      {
        // A missing order argument is passed on as -1.
        ord = -1;
      }
      //line 561
      else if (arg3 is NumVal)
      {
        // A numeric order must be a positive integer; any other type is refused below.
        ord = (int)Utl.as_pint(arg3, 3);
      }
      //line 564
      else
      {
        AppException.Raise("invalid argument", 3);
      }
      //line 565
      if ((arg1 as string).Equals(""))
      {
        AppException.Raise("invalid argument", 1);
      }
      //line 566
      DOE.FractFact fractfact = new DOE.FractFact(cgen);
      // arg2 lists the effects to look up, separated by spaces, commas, tabs, colons or
      // semicolons. Empty pieces left by repeated separators are dropped.
      string symb = (arg2 as string);

      //line 567
      if ((arg2 as string).Equals(""))
      {
        AppException.Raise("invalid argument", 2);
      }
      //line 568
      string[] tokens = symb.Split(new char[] { ' ', ',', '\t', ':', ';', }, StringSplitOptions.RemoveEmptyEntries);
      //line 569
      MatVal ret = new MatVal(tokens.Length, 2);
      //line 570
      for (int k = 0; k < tokens.Length; k++)
      {
        //line 571
        string o = fractfact.getAliasing(tokens[k].ToUpper(), ord);
        //line 572
        ret.SetAt(k, 0, string.Copy(tokens[k]));
        // Each result row pairs the token as typed with its alias string. Only the lookup uses the
        // upper-cased form, so 'ab' is looked up as 'AB' but shown as 'ab'.
        ret.SetAt(k, 1, string.Copy(o));
      }
      //line 574
      return ret;
    }

    //### BoxBehnken
    //line 578
    public static MatVal BoxBehnken(object arg1)
    {
      //line 580
      MatVal design;
      // The factor count must be a positive integer and is handed straight to BoxBehnken.
      DOE.BoxBehnken bb = new DOE.BoxBehnken((int)Utl.as_pint(arg1, 1));
      //line 581
      bb.getDesignMatrix(out design);
      return design;
    }

    //### BoxWilson
    //line 590
    public static MatVal BoxWilson(object arg1, object arg2, object arg3)
    {
      //line 592
      if (!(arg1 is NumVal))
      {
        // The factor count must be a scalar; a matrix is refused before conversion.
        AppException.Raise("must be positive integer", 1);
      }

      //line 594
      int n = (int)Utl.as_pint(arg1, 1);
      //line 595
      if (n < 2)
      {
        AppException.Raise("must have at least 2 factors", 1);
      }
      //line 598
      if (arg2 == null && arg3 == null)
      {
        MatVal design;
        // The two optional arguments must be given together or not at all. With neither, only the
        // factor count reaches the constructor.
        DOE.BoxWilson bw1 = new DOE.BoxWilson(n);
        //line 600
        bw1.getDesignMatrix(out design);
        return design;
      }
      //line 602
      else if (arg2 is NumVal && arg3 is NumVal)
      {
        // With both, np is read as a positive integer and th as a real, and both are passed on
        // with n.
        int np = (int)Utl.as_pint(arg2, 2);
        double th = Utl.as_real(arg3, 3);
        MatVal design2;
        //line 603
        DOE.BoxWilson bw2 = new DOE.BoxWilson(n, np, th);
        //line 604
        bw2.getDesignMatrix(out design2);
        //line 605
        return design2;
      }
      else
      {
        AppException.Raise("inconsistent arguments");
      }

      // Reached only if Raise returns; it also meets the compiler's rule that every path returns a
      // value.
      return null;
    }

    //### PlackettBurman
    //line 611
    public static MatVal PlackettBurman(object arg1)
    {
      //line 613
      uint n = Utl.as_pint(arg1, 1);
      //line 614
      MatVal design = new MatVal();
      // The positive integer argument is the only parameter passed to PlackettBurman. The empty
      // MatVal is replaced through the out parameter.
      DOE.PlackettBurman pmat = new DOE.PlackettBurman((int)n);
      //line 615
      pmat.getDesignMatrix(out design);
      return design;
    }

    //### boxplot
    //line 619
    public static MatVal boxplot(object arg1)
    {
      //line 621
      var boxp = new DOE.Plots();
      //line 622
      MatVal A = Utl.as_rmatrix(arg1, 1);
      //line 623
      return boxp.BoxPlot(A);
    }

    //### boxplotGraph
    //line 627
    public static MatVal boxplotGraph(object arg1)
    {
      //line 629
      MatVal A = Utl.as_rmatrix(arg1, 1);
      //line 630
      var boxp = new DOE.Plots();
      // Takes the same real-matrix input as boxplot but returns the result of GraphBoxPlot.
      return boxp.GraphBoxPlot(A);
    }

    //### effectsGraph
    //line 634
    public static MatVal effectsGraph(object arg1)
    {
      //line 635
      MatVal A = Utl.as_matrix(arg1, 1);
      //line 636
      if (A.Cols != 4)
      {
        // Accepts only a four-column table with a string header row and a real column 1 in its
        // data rows; the other data columns are not type-checked.
        AppException.Raise("must be quicksreen output", 1);
      }
      //line 637
      for (int j = 0; j < 4; j++)
      {
        //line 638
        if (!(A.GetAt(0, j) is string))
        {
          AppException.Raise("must be quicksreen output", 1);
        }
      }
      //line 639
      if (!A.SubMatrix(1, (uint)A.Rows, 1, 2).IsRealMatrix)
      {
        AppException.Raise("must be real", 1);
      }
      //line 641
      var ep = new DOE.Plots();
      //line 643
      return ep.GraphEffects(A);
    }

    //### taguchi
    //line 652
    public static MatVal Taguchi(object arg1, object arg2)
    {
      //line 654
      uint nf = Utl.as_pint(arg1, 1);
      //line 655
      int nr = (int)Utl.as_pint(arg2, 2);
      //line 656
      MatVal design;
      // nf and nr are positive integers passed unchanged to the Taguchi constructor.
      DOE.Taguchi tag = new DOE.Taguchi((int)nf, nr);
      //line 657
      tag.getDesignMatrix(out design);
      return design;
    }

    //### mixedtaguchi
    //line 661
    public static MatVal MixedTaguchi(object arg1, object arg2, object arg3, object arg4)
    {
      //line 663
      uint nf1 = Utl.as_pint(arg1, 1);
      //line 664
      int nf2 = (int)Utl.as_pint(arg2, 2);
      //line 665
      int nf3 = (int)Utl.as_pint(arg3, 3);
      //line 666
      int nr = (int)Utl.as_pint(arg4, 4);
      //line 667
      MatVal design;
      // The four-argument constructor overload receives the three factor counts and nr.
      DOE.Taguchi tag = new DOE.Taguchi((int)nf1, nf2, nf3, nr);
      //line 668
      tag.getDesignMatrix(out design);
      return design;
    }

    //line 682
    public static MatVal Anova(object arg1, object arg2, object arg3)
    {
      //line 684
      MatVal A = verifyNumericDMatrixFormat(arg1);
      //line 686
      verifyBlocking(A);

      //line 687
      MatVal fact = A.SubMatrix(1, (uint)A.Rows, 0, (uint)A.Cols);
      //line 688
      MatVal resp = Utl.as_rmatrix(arg2, 2);

      //line 689
      if (resp.Rows != A.Rows - 1)
      {
        // resp needs one row per data row of the design, header excluded. The verifyBlocking call
        // above runs only for its checks; its block counts are not used here.
        AppException.Raise("invalid matrix size", 2);
      }

      //line 690
      if (resp.Cols < 2)
      {
        // Each column of resp is a replicate, and at least two are needed.
        AppException.Raise("at least 2 replicas are required to compute Anova", 2);
      }
      //line 692
      DOE.Anova anova = new DOE.Anova(A, resp);

      MatVal ret = null;
      //line 694

      if (arg3 == null)
      {
        // -1 is passed when no third argument is given; a positive integer or a non-empty string
        // selects the other forms of anovaTable.
        anova.anovaTable(out ret, -1);
      }
      //line 695

      else if (arg3 is NumVal)
      {
        int rbi = (int)Utl.as_pint(arg3, 3);
        anova.anovaTable(out ret, rbi);
      }
      //line 698

      else if (arg3 is string)
      {
        string rbs = (arg3 as string);

        if ((arg3 as string).Equals(""))
        {
          AppException.Raise("invalid argument", 3);
        }
        anova.anovaTable(out ret, rbs);
      }
      //line 701
      else if (arg3 != null)
      {
        AppException.Raise("invalid argument", 3);
      }
      //line 703
      return ret;
    }

    //line 713
    public static MatVal QuickScreen(object arg1, object arg2, object arg3)
    {
      //line 715
      MatVal A = verify2LCodedDMatrix(arg1);
      //line 717
      verifyBlocking(A);

      //line 718
      MatVal resp = Utl.as_rmatrix(arg2, 2);

      //line 719
      if (resp.Rows != A.Rows - 1)
      {
        // Same flow as Anova, but levels must be -1/+1 coded and the number of response columns is
        // not checked.
        AppException.Raise("invalid matrix size", 2);
      }
      //line 722
      DOE.Effects e = new DOE.Effects(A, resp);

      //line 723
      MatVal ret = null;

      //line 724
      if (arg3 == null)
      {
        //line 725
        e.effectsTable(out ret, -1);
      }
      //line 726
      else if (arg3 is NumVal)
      {
        //line 727
        int rbi = (int)Utl.as_pint(arg3, 3);
        //line 728
        e.effectsTable(out ret, rbi);
      }
      //line 729
      else if (arg3 is string)
      {
        //line 730
        string rbs = (arg3 as string);
        //line 731
        if ((arg3 as string).Equals(""))
        {
          AppException.Raise("invalid argument", 3);
        }
        //line 732
        e.effectsTable(out ret, rbs);
      }
      //line 734
      else if (arg3 != null)
      {
        AppException.Raise("invalid argument", 3);
      }
      //line 737
      return ret;
    }

    //line 747
    public static MatVal Effects(object arg1, object arg2, object arg3)
    {
      //line 749
      MatVal A = verifyGeneralDMatrixFormat(arg1);
      //line 751
      verifyBlocking(A);

      //line 752
      MatVal resp = Utl.as_rmatrix(arg2, 2);

      //line 753
      if (resp.Rows != A.Rows - 1)
      {
        // Accepts text or numeric factor levels through the general format check. With no third
        // argument, get_general_effect receives 1, not the -1 that Anova and QuickScreen pass.
        AppException.Raise("invalid matrix size", 2);
      }
      //line 756
      DOE.Effects e = new DOE.Effects(A, resp);

      //line 757
      if (arg3 == null)
      {
        //line 758
        return e.get_general_effect(1);
      }
      //line 759
      else if (arg3 is NumVal)
      {
        //line 760
        int rbi = (int)Utl.as_pint(arg3, 3);
        //line 761
        return e.get_general_effect(rbi);
      }
      //line 762
      else if (arg3 is string)
      {
        //line 763
        string rbs = (arg3 as string);
        //line 764
        if ((arg3 as string).Equals(""))
        {
          AppException.Raise("invalid argument", 3);
        }
        //line 765
        return e.get_general_effect(rbs);
      }
      //line 766
      else if (arg3 != null)
      {
        AppException.Raise("invalid argument", 3);
      }

      return null;
    }

    //### polyfit

    //line 784
    public delegate NumVal polyfit_del(object arg);
    //line 795

    //line 784
    public static Function Polyfit(double tol, object arg1, object arg2, object arg3)
    {
      //line 786
      MatVal descr_mat = Utl.as_matrix(arg1, 1);
      //line 788
      if (descr_mat.GetAt(0, 0) is string)
      {
        // A string at (0,0) marks a headed design matrix, which is checked and then used whole,
        // header included. Otherwise the argument must be a plain real matrix of factor values.
        descr_mat = verifyNumericDMatrixFormat(arg1);
      }
      //line 789
      else if (!descr_mat.IsRealMatrix)
      {
        AppException.Raise("must be real", 1);
      }

      //line 791
      MatVal resp_mat = Utl.as_rmatrix(arg2, 2);

      //line 793
      var model = new DOE.Polyfit(descr_mat, resp_mat);
      //line 794
      model.scaling = true;

      //line 796
      if (arg3 is NumVal)
      {
        //line 797
        int deg = (int)Utl.as_pint(arg3, 3);
        //line 798
        model.fitfull(deg, DOE.Polyfit.m_fittype.LS);
      }
      //line 799
      else if (arg3 is MatVal)
      {
        //line 800
        model.fituser(arg3 as MatVal, DOE.Polyfit.m_fittype.LS);
      }
      //line 801
      else if (arg3 is string)
      {
        //line 802
        string str = (arg3 as string);

        if ((arg3 as string).Equals(""))
        {
          AppException.Raise("invalid argument", 3);
        }
        //line 803
        model.fituser(str, DOE.Polyfit.m_fittype.LS);
      }
      //line 804
      else
      {
        // The model is a degree (positive integer), a term matrix or a non-empty term string;
        // anything else, including no argument, is refused. The returned function calls
        // model.evalPoly, so the fitted model lives on inside it.
        AppException.Raise("invalid argument", 3);
      }

      //line 807
      return new StaticFunction(new polyfit_del(model.evalPoly), 1);
    }

    //line 818
    public static MatVal Polyfitc(double tol, object arg1, object arg2, object arg3, object arg4)
    {
      //line 820
      MatVal descr_mat = Utl.as_matrix(arg1, 1);
      //line 822
      if (descr_mat.GetAt(0, 0) is string)
      {
        //line 823
        descr_mat = verifyNumericDMatrixFormat(arg1);
      }
      //line 824
      else if (!descr_mat.IsRealMatrix)
      {
        AppException.Raise("must be real", 1);
      }

      //line 826
      MatVal resp_mat = Utl.as_rmatrix(arg2, 2);

      //line 828
      var model = new DOE.Polyfit(descr_mat, resp_mat);

      //line 830
      if (arg3 is NumVal)
      {
        //line 831
        model.scaling = true;

        //line 832
        int deg = (int)Utl.as_pint(arg3, 3);
        //line 833
        model.fitfull(deg, DOE.Polyfit.m_fittype.LS);
      }
      //line 834
      else if (arg3 is MatVal)
      {
        //line 835
        model.scaling = false;

        //line 836
        model.fituser(arg3 as MatVal, DOE.Polyfit.m_fittype.LS);
      }
      //line 837
      else if (arg3 is string)
      {
        //line 838
        model.scaling = false;

        //line 839
        string str = (arg3 as string);

        if ((arg3 as string).Equals(""))
        {
          AppException.Raise("invalid argument", 3);
        }
        //line 840
        model.fituser(str, DOE.Polyfit.m_fittype.LS);
      }
      //line 841
      else
      {
        // Scaling is switched on only for a full polynomial of a given degree; user-specified
        // terms are fitted without it.
        AppException.Raise("invalid argument", 3);
      }
      //line 843
      double cnf = 0.95;

      //line 844
      if (arg4 != null)
      {
        // Confidence defaults to 0.95, and a supplied value goes through as_preal. The final true
        // flag is the only difference from PolyfitStat, which passes false.
        cnf = Utl.as_preal(arg4, 4, "this value must be a real between 0 and 1");
      }
      //line 845
      return model.getFitStatistics(cnf, true);
    }

    //line 856
    public static MatVal PolyfitStat(double tol, object arg1, object arg2, object arg3, object arg4)
    {
      //line 858
      MatVal descr_mat = Utl.as_matrix(arg1, 1);
      //line 860
      if (descr_mat.GetAt(0, 0) is string)
      {
        //line 861
        descr_mat = verifyNumericDMatrixFormat(arg1);
      }
      //line 862
      else if (!descr_mat.IsRealMatrix)
      {
        AppException.Raise("must be real", 1);
      }

      //line 864
      MatVal resp_mat = Utl.as_rmatrix(arg2, 2);

      //line 866
      var model = new DOE.Polyfit(descr_mat, resp_mat);

      //line 868
      if (arg3 is NumVal)
      {
        //line 869
        model.scaling = true;

        //line 870
        int deg = (int)Utl.as_pint(arg3, 3);
        //line 871
        model.fitfull(deg, DOE.Polyfit.m_fittype.LS);
      }
      //line 872
      else if (arg3 is MatVal)
      {
        //line 873
        model.scaling = false;

        //line 874
        model.fituser(arg3 as MatVal, DOE.Polyfit.m_fittype.LS);
      }
      //line 875
      else if (arg3 is string)
      {
        //line 876
        model.scaling = false;

        //line 877
        string str = (arg3 as string);

        if ((arg3 as string).Equals(""))
        {
          AppException.Raise("invalid argument", 3);
        }
        //line 878
        model.fituser(str, DOE.Polyfit.m_fittype.LS);
      }
      //line 879
      else
      {
        // Identical to Polyfitc up to the statistics call, which receives false here.
        AppException.Raise("invalid argument", 3);
      }
      //line 881
      double cnf = 0.95;

      //line 882
      if (arg4 != null)
      {
        //line 883
        cnf = Utl.as_preal(arg4, 4, "this value must be a real between 0 and 1");
      }
      //line 885
      return model.getFitStatistics(cnf, false);
    }

    //line 860
    public static MatVal Multidfit(double tol, object arg1, object arg2, object arg3, object arg4)
    {
      //line 862
      MatVal descr_mat = Utl.as_matrix(arg1, 1);
      //line 864
      if (descr_mat.GetAt(0, 0) is string)
      {
        //line 865
        descr_mat = verifyNumericDMatrixFormat(arg1);
      }
      //line 866
      else if (!descr_mat.IsRealMatrix)
      {
        AppException.Raise("must be real", 1);
      }

      //line 868
      MatVal resp_mat = Utl.as_rmatrix(arg2, 2);

      //line 870
      MatVal descr_mat_new = Utl.as_rmatrix(arg3, 3);

      //line 872
      if (!(arg4 is Function))
      {
        AppException.Raise("must be function", 4);
      }

      //line 874
      Function efun = arg4 as Function;

      //line 875
      var model = new DOE.Polyfit(descr_mat, resp_mat) { tol = tol };

      // Only this entry point copies tol into the model. descr_mat_new holds the new factor
      // settings, which are passed to Multidfit together with efun.
      return model.Multidfit(descr_mat_new, efun);
    }

    //### MonteCarlo
    //line 884
    public static MatVal MonteCarlo(object arg1, object arg2, object arg3, object arg4, object arg5)
    {
      //line 886
      Function efun = arg1 as Function;
      //line 887
      if (!(arg1 is Function))
      {
        // efun is taken before the type check, which raises when arg1 is not a Function.
        AppException.Raise("must be function", 1);
      }

      //line 888
      int nsamp = (int)Utl.as_pint(arg2, 2);
      //line 889
      MatVal A = Utl.as_matrix(arg3, 3);
      //line 890
      if (A.HasImag)
      {
        AppException.Raise("must be real", 3);
      }
      //line 891
      if (A.Cols != 3)
      {
        // The input table must have exactly three columns.
        AppException.Raise("array must have three columns", 3);
      }
      //line 894
      DOE.MonteCarlo MC = null;
      //line 896
      if (arg4 == null && arg5 == null)
      {
        MC = new DOE.MonteCarlo(efun, nsamp, A);
      }
      //line 897
      else if (arg5 == null)
      {
        // The optional arguments choose the constructor overload: none, arg4 as a matrix, or arg4
        // with arg5 as a vector.
        MC = new DOE.MonteCarlo(efun, nsamp, A, Utl.as_matrix(arg4, 4));
      }
      //line 898
      else
      {
        MC = new DOE.MonteCarlo(efun, nsamp, A, Utl.as_matrix(arg4, 4), Utl.as_vector(arg5, 5));
      }
      //line 901
      return MC.Sample_();
    }

    //### block
    //line 910
    public static MatVal Block(object arg1, object arg2)
    {
      //line 912
      MatVal A = verify2LCodedDMatrix(arg1);

      //line 915
      if (verifyBlocking(A)[0] != 1)
      {
        // Only unblocked -1/+1 coded designs can be blocked.
        AppException.Raise(
        "must be unblocked 2 level coded fact/fractfact design", 1);
      }

      //line 917
      double[,] design = new double[A.Rows - 1, A.Cols - 2];

      //line 918
      for (int i = 2; i < A.Cols; i++)
      {
        // Copies the factor levels of the data rows into a zero-based array, design[run, factor],
        // reading column-major from the backing array; e.g. row 1 of column 2 lands at design[0,
        // 0].
        for (int k = 1; k < A.Rows; k++)
        {
          //line 920
          int ind = i * A.Anr + k + A.Offset;
          //line 921
          design[k - 1, i - 2] = A.m_rarr[ind];
        }
      }
      //line 924
      if (arg2 is NumVal)
      {
        // A positive integer or a non-empty string chooses the Blocking constructor; either way
        // the blocked design comes back through getBlockMatrix.
        int rbi = (int)Utl.as_pint(arg2, 2);
        DOE.Blocking blocking = new DOE.Blocking(design, rbi);
        MatVal ret;
        blocking.getBlockMatrix(out ret);
        return ret;
      }
      //line 926
      else if (arg2 is string)
      {
        string rbs = (arg2 as string);

        if ((arg2 as string).Equals(""))
        {
          AppException.Raise("invalid argument", 2);
        }
        DOE.Blocking blocking = new DOE.Blocking(design, rbs);
        MatVal ret;
        blocking.getBlockMatrix(out ret);
        return ret;
      }
      //line 928
      else
      {
        AppException.Raise("invalid argument", 2);
      }

      return null;
    }

    //line 938
    public static MatVal DoeLabel(object arg1, object arg2)
    {
      //line 940
      MatVal A = verifyNumericDMatrixFormat(arg1);
      //line 941
      MatVal M = new MatVal(Utl.as_matrix(arg2, 2));

      //line 942
      if (M.Rows < A.Cols - 2)
      {
        // M needs at least one row per factor column of A; extra rows are allowed.
        AppException.Raise("invalid matrix size", 2);
      }

      //line 944
      DOE.DoeLabel label = new DOE.DoeLabel(A);
      //line 945
      return label.coded2Real(M);
    }

    //### pareto
    //line 950
    public static MatVal Pareto(object arg1)
    {
      //line 952
      MatVal A = new MatVal(Utl.as_matrix(arg1, 1));
      //line 953
      if (A.HasImag)
      {
        AppException.Raise("must be real", 1);
      }

      //line 954
      if (A.Cols != 2)
      {
        // Exactly two columns are required. The as_rmatrix call that follows discards its result
        // and runs only to check column 1 with its own message.
        AppException.Raise("must be matrix of 2 columns", 1);
      }

      //line 955
      Utl.as_rmatrix((A.Column(1)), 1,
          "values in 2nd column must be positive");

      //line 957
      var pp = new DOE.Plots();
      //line 958
      return pp.ParetoPlot(A);
    }

  }  // Sixsigma struct
}  // namespace
