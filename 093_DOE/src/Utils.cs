/*
 * Builds fixed lookup tables for fractional factorial and blocked two-level designs, and supplies
 * small helpers that convert between generator letter strings and factor indices, check generator
 * lists, and compute factorials and combinations. The constructor fills every table once per
 * instance, and the properties hand out the live dictionaries rather than copies. The generator
 * helpers all go through the letter-to-index map: getGenIndices turns a word such as "ACD" into
 * {0, 2, 3}, verifyGens and verifyUniqueGens check those indices against a factor count, and
 * getGenName runs the reverse map. factorial, combination and the nested comparer need no instance
 * state.
 */
using System;
using System.Collections.Generic;

namespace DOE
{
	////////////////////////////////////////////////////
	public class Utils
	{
		/// <summary>
		/// Maps letter names to factor indices: "A".."Z" give 0..25 and "A1".."Z1" give 26..51. The
		/// dictionary uses the default string ordering, so enumerating it yields "A", "A1", "B",
		/// "B1" and so on, not index order.
		/// </summary>
		private SortedDictionary<string, int>		m_alphbetMap;
		/// <summary>
		/// Exact inverse of m_alphbetMap, keyed by index, so enumerating it runs 0..51 in order.
		/// getGenName relies on it to rebuild names.
		/// </summary>
		private SortedDictionary<int, string>		m_ialphbetMap;

		/// <summary>
		/// The outer key is a factor count from 3 to 12 and the inner key is a power of two. Each
		/// value holds generator words and a resolution. In every entry the number of generators
		/// equals the outer key minus log2 of the inner key; for example, 7 factors at key 16 gives
		/// 7 − 4 = 3 generators.
		/// </summary>
		private SortedDictionary<int, SortedDictionary<int, Gens_level2>>						m_fractDefaults;
		/// <summary>
		/// Holds three levels of keys: an outer key from 2 to 12, a power-of-two second key, and a
		/// third key. In every entry the third key equals 2 raised to the number of generators
		/// held; for example, third key 8 always pairs with three generator words.
		/// </summary>
		private SortedDictionary<int, SortedDictionary<int, SortedDictionary<int, Gens_level2>>>	m_blockDefaults;

		////////////////////////////////////////////////////
		public Utils()
		{
			// Strings
			m_alphbetMap = new SortedDictionary<string, int>();
			m_ialphbetMap = new SortedDictionary<int, string>();
            // Each name is written into both maps on the same line so the two stay exact inverses.
            // A name added to only one map would make getGenIndices and getGenName disagree.
            m_alphbetMap["A"] = 0;  m_ialphbetMap[0] = "A";
			m_alphbetMap["B"] = 1;  m_ialphbetMap[1] = "B";
			m_alphbetMap["C"] = 2;  m_ialphbetMap[2] = "C";
			m_alphbetMap["D"] = 3;  m_ialphbetMap[3] = "D";
			m_alphbetMap["E"] = 4;  m_ialphbetMap[4] = "E";
			m_alphbetMap["F"] = 5;  m_ialphbetMap[5] = "F";
			m_alphbetMap["G"] = 6;  m_ialphbetMap[6] = "G";
			m_alphbetMap["H"] = 7;  m_ialphbetMap[7] = "H";
			m_alphbetMap["I"] = 8;  m_ialphbetMap[8] = "I";
			m_alphbetMap["J"] = 9;  m_ialphbetMap[9] = "J";
			m_alphbetMap["K"] = 10; m_ialphbetMap[10] = "K";
			m_alphbetMap["L"] = 11; m_ialphbetMap[11] = "L";
			m_alphbetMap["M"] = 12; m_ialphbetMap[12] = "M";
			m_alphbetMap["N"] = 13; m_ialphbetMap[13] = "N";
			m_alphbetMap["O"] = 14; m_ialphbetMap[14] = "O";
			m_alphbetMap["P"] = 15; m_ialphbetMap[15] = "P";
			m_alphbetMap["Q"] = 16; m_ialphbetMap[16] = "Q";
			m_alphbetMap["R"] = 17; m_ialphbetMap[17] = "R";
			m_alphbetMap["S"] = 18; m_ialphbetMap[18] = "S";
			m_alphbetMap["T"] = 19; m_ialphbetMap[19] = "T";
			m_alphbetMap["U"] = 20; m_ialphbetMap[20] = "U";
			m_alphbetMap["V"] = 21; m_ialphbetMap[21] = "V";
			m_alphbetMap["W"] = 22; m_ialphbetMap[22] = "W";
			m_alphbetMap["X"] = 23; m_ialphbetMap[23] = "X";
			m_alphbetMap["Y"] = 24; m_ialphbetMap[24] = "Y";
			m_alphbetMap["Z"] = 25; m_ialphbetMap[25] = "Z";

			// These two-character names extend the range past 26. Only the string[] overload of
			// getGenIndices can match them, because the string overload looks up one character at
			// a time and "1" is not a key.
			m_alphbetMap["A1"] = 26; m_ialphbetMap[26] = "A1";
			m_alphbetMap["B1"] = 27; m_ialphbetMap[27] = "B1";
			m_alphbetMap["C1"] = 28; m_ialphbetMap[28] = "C1";
			m_alphbetMap["D1"] = 29; m_ialphbetMap[29] = "D1";
			m_alphbetMap["E1"] = 30; m_ialphbetMap[30] = "E1";
			m_alphbetMap["F1"] = 31; m_ialphbetMap[31] = "F1";
			m_alphbetMap["G1"] = 32; m_ialphbetMap[32] = "G1";
			m_alphbetMap["H1"] = 33; m_ialphbetMap[33] = "H1";
			m_alphbetMap["I1"] = 34; m_ialphbetMap[34] = "I1";
			m_alphbetMap["J1"] = 35; m_ialphbetMap[35] = "J1";
			m_alphbetMap["K1"] = 36; m_ialphbetMap[36] = "K1";
			m_alphbetMap["L1"] = 37; m_ialphbetMap[37] = "L1";
			m_alphbetMap["M1"] = 38; m_ialphbetMap[38] = "M1";
			m_alphbetMap["N1"] = 39; m_ialphbetMap[39] = "N1";
			m_alphbetMap["O1"] = 40; m_ialphbetMap[40] = "O1";
			m_alphbetMap["P1"] = 41; m_ialphbetMap[41] = "P1";
			m_alphbetMap["Q1"] = 42; m_ialphbetMap[42] = "Q1";
			m_alphbetMap["R1"] = 43; m_ialphbetMap[43] = "R1";
			m_alphbetMap["S1"] = 44; m_ialphbetMap[44] = "S1";
			m_alphbetMap["T1"] = 45; m_ialphbetMap[45] = "T1";
			m_alphbetMap["U1"] = 46; m_ialphbetMap[46] = "U1";
			m_alphbetMap["V1"] = 47; m_ialphbetMap[47] = "V1";
			m_alphbetMap["W1"] = 48; m_ialphbetMap[48] = "W1";
			m_alphbetMap["X1"] = 49; m_ialphbetMap[49] = "X1";
			m_alphbetMap["Y1"] = 50; m_ialphbetMap[50] = "Y1";
			m_alphbetMap["Z1"] = 51; m_ialphbetMap[51] = "Z1";

			// Default generators and resolutions for fractional factorial designs
			m_fractDefaults = new SortedDictionary<int, SortedDictionary<int, Gens_level2>>();

			// 3 - 4: resl = 3, I = ABC
			SortedDictionary<int, Gens_level2> level2 = new SortedDictionary<int, Gens_level2>();
			// Each inner dictionary is built fresh and then added under its factor count. Add
			// throws on a repeated key, so a second entry for the same factor count or the same
			// inner key cannot be stored.
			level2.Add(4, new Gens_level2(new string[] { "AB" }, 3));
			m_fractDefaults.Add(3, level2);

			// 4 - 1: resl = 4, I = ABCD
			level2 = new SortedDictionary<int, Gens_level2>();
			level2.Add(8, new Gens_level2(new string[] { "ABC" }, 4));
			m_fractDefaults.Add(4, level2);

			// With five factors, the larger inner key gets fewer generators: key 16 holds one word
			// and key 8 holds two, matching 5 − 4 = 1 and 5 − 3 = 2.
			level2 = new SortedDictionary<int, Gens_level2>();
			level2.Add(16, new Gens_level2(new string[] { "ABCD" }, 5));
			level2.Add(8, new Gens_level2(new string[] { "AB", "AC" }, 3));
			m_fractDefaults.Add(5, level2);

			level2 = new SortedDictionary<int, Gens_level2>();
			level2.Add(32, new Gens_level2(new string[] { "ABCDE" }, 6));
			level2.Add(16, new Gens_level2(new string[] { "ABC", "BCD" }, 4));
			level2.Add(8, new Gens_level2(new string[] { "AB", "AC", "BC" }, 3));
			m_fractDefaults.Add(6, level2);

			// 7 - 1: resl =  7, I = ABCDEF
			// 7 - 3: resl =  4, I = ABC, BCD, ACD
			level2 = new SortedDictionary<int, Gens_level2>();
			level2.Add(64, new Gens_level2(new string[] { "ABCDEF" }, 7));
			level2.Add(32, new Gens_level2(new string[] { "ABCD", "ABDE" }, 4));
			level2.Add(16, new Gens_level2(new string[] { "ABC", "BCD", "ACD" }, 4));
			// Seven factors at inner key 8 needs 7 − 3 = 4 generators, and all four are built from
			// A, B and C only.
			level2.Add(8, new Gens_level2(new string[] { "AB", "AC", "BC", "ABC" }, 3));
			m_fractDefaults.Add(7, level2);

			// 8 - 1: resl =   8, I = ABCDEFG
			// 8 - 2: resl =   5, I = ABCD, ABEF
			// 8 - 3: resl =   4, I = ABC, ABD, BCDE
			level2 = new SortedDictionary<int, Gens_level2>();
			level2.Add(128, new Gens_level2(new string[] { "ABCDEFG" }, 8));
			level2.Add(64, new Gens_level2(new string[] { "ABCD", "ABEF" }, 5));
			level2.Add(32, new Gens_level2(new string[] { "ABC", "ABD", "BCDE" }, 4));
			level2.Add(16, new Gens_level2(new string[] { "BCD", "ACD", "ABC", "ABD" }, 4));
			m_fractDefaults.Add(8, level2);

			level2 = new SortedDictionary<int, Gens_level2>();
			level2.Add(128, new Gens_level2(new string[] { "ACDFG", "BCEFG" }, 6));
			level2.Add(64, new Gens_level2(new string[] { "ABCD", "ACEF", "CDEF" }, 4));
			level2.Add(32, new Gens_level2(new string[] { "BCDE", "ACDE", "ABDE", "ABCE" }, 4));
			level2.Add(16, new Gens_level2(new string[] { "ABC", "BCD", "ACD", "ABD", "ABCD" }, 3));
			m_fractDefaults.Add(9, level2);

			// 10 - 5: resl =    4, I = ABCD, ABCE, ABDE, ACDE, BCDE
			level2 = new SortedDictionary<int, Gens_level2>();
			level2.Add(128, new Gens_level2(new string[] { "ABCG", "BCDE", "ACDF" }, 5));
			level2.Add(64, new Gens_level2(new string[] { "BCDF", "ACDF", "ABDE", "ABCE" }, 4));
			level2.Add(32, new Gens_level2(new string[] { "ABCD", "ABCE", "ABDE", "ACDE", "BCDE" }, 4));
			level2.Add(16, new Gens_level2(new string[] { "ABC", "BCD", "ACD", "ABD", "ABCD", "AB" }, 3));
			m_fractDefaults.Add(10, level2);

			level2 = new SortedDictionary<int, Gens_level2>();
			level2.Add(128, new Gens_level2(new string[] { "ABCG", "BCDE", "ACDF", "ABCDEFG" }, 5));
			level2.Add(64, new Gens_level2(new string[] { "CDE", "ABCD", "ABF", "BDEF", "ADEF" }, 4));
			level2.Add(32, new Gens_level2(new string[] { "ABC", "BCD", "CDE", "ACD", "ADE", "BDE" }, 4));
			level2.Add(16, new Gens_level2(new string[] { "ABC", "BCD", "ACD", "ABD", "ABCD", "AB", "AC" }, 3));
			m_fractDefaults.Add(11, level2);

			// 12 - 6: resl =    4, I = DEF, ABC, BCDE, BCDF, ABEF, ACEF
			// 12 - 7: resl =    4, I = ACE, ACD, ABD, ABE, CDE, ABCDE, ADE
			level2 = new SortedDictionary<int, Gens_level2>();
			level2.Add(128, new Gens_level2(new string[] { "ACDG", "ABCD", "BCFG", "ABDEFG", "CDEF" }, 4));
			level2.Add(64, new Gens_level2(new string[] { "DEF", "ABC", "BCDE", "BCDF", "ABEF", "ACEF" }, 4));
			level2.Add(32, new Gens_level2(new string[] { "ACE", "ACD", "ABD", "ABE", "CDE", "ABCDE", "ADE" }, 4));
			level2.Add(16, new Gens_level2(new string[] { "ABC", "ABD", "ACD", "BCD", "ABCD", "AB", "AC", "AD" }, 3));
			m_fractDefaults.Add(12, level2);



			// Default generators and resolutions for block designs
			m_blockDefaults = new SortedDictionary<int, SortedDictionary<int, SortedDictionary<int, Gens_level2>>>();

			// 3 - 2 - 4: resl = 3, I = AB
			SortedDictionary<int, SortedDictionary<int, Gens_level2>> levels2 = new SortedDictionary<int, SortedDictionary<int, Gens_level2>>();
			// The block tables nest one level deeper. level3 and levels2 are reassigned to new
			// dictionaries, not cleared, before each group, so every stored dictionary keeps the
			// contents it had when it was added.
			SortedDictionary<int, Gens_level2> level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "AB" }, 3));
			levels2.Add(4, level3);
			m_blockDefaults.Add(2, levels2);

			levels2 = new SortedDictionary<int, SortedDictionary<int, Gens_level2>>();
			level3 = new SortedDictionary<int, Gens_level2>();

			// 4 - 2 - 8: resl = 4, I = ABC
			level3.Add(2, new Gens_level2(new string[] { "ABC" }, 4));
			level3.Add(4, new Gens_level2(new string[] { "AB", "AC" }, 3));
			levels2.Add(8, level3);
			m_blockDefaults.Add(3, levels2);


			// 5 - 2 - 16: resl = 5, I = ABCD
			levels2 = new SortedDictionary<int, SortedDictionary<int, Gens_level2>>();
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "ABCD" }, 5));
			level3.Add(4, new Gens_level2(new string[] { "ABD", "ACD" }, 3));
			level3.Add(8, new Gens_level2(new string[] { "AB", "BC", "CD" }, 3));
			levels2.Add(16, level3);

			// 5 - 2 - 8: resl = 3, I = AB
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "AB" }, 3));
			level3.Add(4, new Gens_level2(new string[] { "AB", "AC" }, 3));
			levels2.Add(8, level3);
			m_blockDefaults.Add(4, levels2);

			// 6 - 2 - 32	: resl = 6, I = ABCDE
			levels2 = new SortedDictionary<int, SortedDictionary<int, Gens_level2>>();
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "ABCDE" }, 6));
			level3.Add(4, new Gens_level2(new string[] { "ABC", "CDE" }, 4));
			level3.Add(8, new Gens_level2(new string[] { "ABE", "BCE", "CDE" }, 3));
			level3.Add(16, new Gens_level2(new string[] { "AB", "AC", "CD", "DE" }, 3));
			levels2.Add(32, level3);

			// 6 - 2 - 16	: resl = 3, I = AB
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "AB" }, 3));
			// 6 - 4 - 16	: resl = 3, I = AB AC
			level3.Add(4, new Gens_level2(new string[] { "AB", "AC" }, 3));
			level3.Add(8, new Gens_level2(new string[] { "AB", "AC", "AD" }, 3));
			levels2.Add(16, level3);

			// 6 - 2 - 8	: resl = 3, I = BC
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "BC" }, 3));
			levels2.Add(8, level3);
			m_blockDefaults.Add(5, levels2);


			// 7 - 2 - 64	: resl = 7, I = ABCDEF
			levels2 = new SortedDictionary<int, SortedDictionary<int, Gens_level2>>();
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "ABCDEF" }, 7));
			level3.Add(4, new Gens_level2(new string[] { "ABCF", "CDEF" }, 5));
			level3.Add(8, new Gens_level2(new string[] { "ACE", "ABEF", "ABCD" }, 4));
			level3.Add(16, new Gens_level2(new string[] { "ABF", "ACF", "CDF", "DEF" }, 3));
			level3.Add(32, new Gens_level2(new string[] { "AB", "BC", "CD", "DE", "EF" }, 3));
			levels2.Add(64, level3);

			// 7 - 2 - 32	: resl = 4, I = ABF
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "ABF" }, 4));
			// 7 - 4 - 32	: resl = 3, I = ABF BC
			level3.Add(4, new Gens_level2(new string[] { "BC", "ABF" }, 3));
			level3.Add(8, new Gens_level2(new string[] { "AD", "BC", "ABF" }, 3));
			level3.Add(16, new Gens_level2(new string[] { "AB", "BC", "CD", "DE" }, 3));
			levels2.Add(32, level3);

			// 7 - 2 - 16	: resl = 4, I = ACD
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "ACD" }, 4));
			// 7 - 4 - 16 : resl = 3, I = ACD AE
			level3.Add(4, new Gens_level2(new string[] { "AE", "ACD" }, 3));
			level3.Add(8, new Gens_level2(new string[] { "AB", "BC", "BF" }, 3));
			levels2.Add(16, level3);

			// 7 - 2 - 8 : resl = 3, I = BE
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "BE" }, 3));
			levels2.Add(8, level3);
			m_blockDefaults.Add(6, levels2);


			// 8 - 2 - 128	: resl = 8, I = ABCDEFG
			levels2 = new SortedDictionary<int, SortedDictionary<int, Gens_level2>>();
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "ABCDEFG" }, 8));
			level3.Add(4, new Gens_level2(new string[] { "ABCFG", "CDEFG" }, 5));
			level3.Add(8, new Gens_level2(new string[] { "ABC", "DEF", "AFG" }, 4));
			level3.Add(16, new Gens_level2(new string[] { "ABCD", "EFG", "CDE", "ADG" }, 4));
			level3.Add(32, new Gens_level2(new string[] { "ABG", "BCG", "CDG", "DEG", "EFG" }, 3));
			level3.Add(64, new Gens_level2(new string[] { "AB", "BC", "CD", "DE", "EF", "FG" }, 3));
			levels2.Add(128, level3);

			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "CDE" }, 4));
			// 8 - 4 - 64	: resl = 4, I = ACF CDE
			level3.Add(4, new Gens_level2(new string[] { "ACF", "CDE" }, 4));
			level3.Add(8, new Gens_level2(new string[] { "ACF", "ADG", "CDE" }, 4));
			level3.Add(16, new Gens_level2(new string[] { "AB", "AC", "EF", "EG" }, 3));
			levels2.Add(64, level3);

			// 8 - 2 - 32	: resl = 4, I = CDE
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "CDE" }, 4));
			// 8 - 4 - 32	: resl = 3, I = CF CDE
			level3.Add(4, new Gens_level2(new string[] { "CF", "CDE" }, 3));
			level3.Add(8, new Gens_level2(new string[] { "AB", "AD", "CG" }, 3));
			levels2.Add(32, level3);

			// 8 - 2 - 16	: resl = 4, I = ABD
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "ABD" }, 4));
			// 8 - 4 - 16	: resl = 3, I = AB AC
			level3.Add(4, new Gens_level2(new string[] { "AB", "AC" }, 3));
			// 8 - 8 - 16	: resl = 3, I = AB AC AD
			level3.Add(8, new Gens_level2(new string[] { "AB", "AC", "AD" }, 3));
			levels2.Add(16, level3);
			m_blockDefaults.Add(7, levels2);


			// 9 - 2 - 128	: resl = 5, I = ABCD
			levels2 = new SortedDictionary<int, SortedDictionary<int, Gens_level2>>();
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "ABCD" }, 5));
			// 9 - 4 - 128	: resl = 5, I = ABCD, ABEF
			level3.Add(4, new Gens_level2(new string[] { "ABCD", "ABEF" }, 5));
			// 9 - 8 - 128	: resl = 5, I = ABCD, ABEF, BCEG
			level3.Add(8, new Gens_level2(new string[] { "ABCD", "ABEF", "BCEG" }, 5));
			// 9 - 16 - 128	: resl = 3, I = BF, DE, ABG, AEH
			level3.Add(16, new Gens_level2(new string[] { "BF", "DE", "ABG", "AEH" }, 3));
			// 9 - 32 - 128	: resl = 3, I = AC BD, BF DE, AEH
			level3.Add(32, new Gens_level2(new string[] { "AC", "BD", "BF", "DE", "AEH" }, 3));
			levels2.Add(128, level3);

			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "ACE" }, 4));
			level3.Add(4, new Gens_level2(new string[] { "ACE", "BDF" }, 4));
			// 9 - 8 - 64	: resl = 3, I = BC, FH, BDF
			level3.Add(8, new Gens_level2(new string[] { "BC", "FH", "BDF" }, 3));
			// 9 - 16 - 64	: resl = 3, I = BC, DE, FH, BDF
			level3.Add(16, new Gens_level2(new string[] { "BC", "DE", "FH", "BDF" }, 3));
			levels2.Add(64, level3);

			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "ABE" }, 4));
			level3.Add(4, new Gens_level2(new string[] { "EH", "ABE" }, 3));
			// 9 - 8 - 32	: resl = 3, I = AB, AC, BD
			level3.Add(8, new Gens_level2(new string[] { "AB", "AC", "BD" }, 3));
			levels2.Add(32, level3);

			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "AB" }, 3));
			level3.Add(4, new Gens_level2(new string[] { "AB", "AC" }, 3));
			// 9 - 8 - 16	: resl = 3, I = AB AC AD
			level3.Add(8, new Gens_level2(new string[] { "AB", "AC", "AD" }, 3));
			levels2.Add(16, level3);
			m_blockDefaults.Add(8, levels2);


			// 10 - 2 - 128	: resl = 5, I = CDEJ
			levels2 = new SortedDictionary<int, SortedDictionary<int, Gens_level2>>();
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "CDEJ" }, 5));
			// 10 - 4 - 128	: resl = 5, I = ABFJ, CDEJ
			level3.Add(4, new Gens_level2(new string[] { "ABFJ", "CDEJ" }, 5));
			// 10 - 8 - 128	: resl = 4, I = ACF, AHJ, BCJ
			level3.Add(8, new Gens_level2(new string[] { "ACF", "AHJ", "BCJ" }, 4));
			// 10 - 16 - 128	: resl = 3, I = AE, CG, BCJ, BDE
			level3.Add(16, new Gens_level2(new string[] { "AE", "CG", "BCJ", "BDE" }, 3));
			levels2.Add(128, level3);

			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "BCE" }, 4));
			level3.Add(4, new Gens_level2(new string[] { "ABF", "ACJ" }, 4));
			// 10 - 8 - 64	: resl = 3, I = AD, AH, BDE
			level3.Add(8, new Gens_level2(new string[] { "AD", "AH", "BDE" }, 3));
			// 10 - 16 - 64	: resl = 3, I = AC, AD, AJ, BF
			level3.Add(16, new Gens_level2(new string[] { "AC", "AD", "AJ", "BF" }, 3));
			levels2.Add(64, level3);

			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "AEF" }, 4));
			level3.Add(4, new Gens_level2(new string[] { "AB", "CD" }, 3));
			// 10 - 8 - 32	: resl = 3, I = AB, AC, CD
			level3.Add(8, new Gens_level2(new string[] { "AB", "AC", "CD" }, 3));
			levels2.Add(32, level3);

			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "AB" }, 3));
			level3.Add(4, new Gens_level2(new string[] { "AB", "AC" }, 3));
			levels2.Add(16, level3);
			m_blockDefaults.Add(9, levels2);


			// Entries under outer key 10 use letters up to K, which is index 10, so verifyGens
			// accepts them only with a factor count of at least 11.
			levels2 = new SortedDictionary<int, SortedDictionary<int, Gens_level2>>();
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "ADG" }, 4));
			level3.Add(4, new Gens_level2(new string[] { "ADG", "BDF" }, 4));
			// 11 - 8 - 128	: resl = 4, I = AEH, AGK, CDH
			level3.Add(8, new Gens_level2(new string[] { "AEH", "AGK", "CDH" }, 4));
			// 11 - 16 - 128	: resl = 3, I = BH, EG, JK, ADG
			level3.Add(16, new Gens_level2(new string[] { "BH", "EG", "JK", "ADG" }, 3));
			levels2.Add(128, level3);

			// 11 - 2 - 64	: resl = 4, I = AGJ
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "AGJ" }, 4));
			// 11 - 4 - 64	: resl = 3, I = AGJ, CD
			level3.Add(4, new Gens_level2(new string[] { "CD", "AGJ" }, 3));
			// 11 - 8 - 64	: resl = 3, I = CJ, CK, AG
			level3.Add(8, new Gens_level2(new string[] { "AG", "CJ", "CK" }, 3));
			// 11 - 16 - 64	: resl = 3, I = AC, AG, CJ, CK
			level3.Add(16, new Gens_level2(new string[] { "AC", "AG", "CJ", "CK" }, 3));
			levels2.Add(64, level3);

			// 11 - 2 - 32	: resl = 3, I = AB
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "AB" }, 3));
			// 11 - 4 - 32	: resl = 3, I = AB, BC
			level3.Add(4, new Gens_level2(new string[] { "AB", "BC" }, 3));
			// 11 - 8 - 32	: resl = 3, I = AB, AC, AH
			level3.Add(8, new Gens_level2(new string[] { "AB", "AC", "AH" }, 3));
			levels2.Add(32, level3);

			// 11 - 2 - 16	: resl = 3, I = AC
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "AC" }, 3));
			// 11 - 4 - 16	: resl = 3, I = AD, AG
			level3.Add(4, new Gens_level2(new string[] { "AD", "AG" }, 3));
			levels2.Add(16, level3);
			m_blockDefaults.Add(10, levels2);


			levels2 = new SortedDictionary<int, SortedDictionary<int, Gens_level2>>();
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "ADJ" }, 4));
			level3.Add(4, new Gens_level2(new string[] { "ADJ", "BFH" }, 4));
			// 12 - 8 - 128	: resl = 4, I = ADJ, AHL, BFH
			level3.Add(8, new Gens_level2(new string[] { "ADJ", "AHL", "BFH" }, 4));
			// 12 - 16 - 128	: resl = 3, I = BC, DF, GL, BFH
			level3.Add(16, new Gens_level2(new string[] { "BC", "DF", "GL", "BFH" }, 3));
			levels2.Add(128, level3);

			// 12 - 2 - 64	: resl = 4, I = AHJ
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "AHJ" }, 4));
			// 12 - 4 - 64	: resl = 3, I = AHJ, FL
			level3.Add(4, new Gens_level2(new string[] { "FL", "AHJ" }, 3));
			level3.Add(8, new Gens_level2(new string[] { "CD", "CE", "DL" }, 3));
			level3.Add(16, new Gens_level2(new string[] { "AB", "AC", "AE", "AF" }, 3));
			levels2.Add(64, level3);

			// 12 - 2 - 32	: resl = 4, I = ABD
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "ABD" }, 4));
			// 12 - 4 - 32	: resl = 3, I = ABD, AK
			level3.Add(4, new Gens_level2(new string[] { "AK", "ABD" }, 3));
			// 12 - 8 - 32	: resl = 3, I = AB, AC, AD
			level3.Add(8, new Gens_level2(new string[] { "AB", "AC", "AD" }, 3));
			levels2.Add(32, level3);

			// 12 - 2 - 16	: resl = 3, I = AD
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "AD" }, 3));
			// 12 - 4 - 16	: resl = 3, I = AE, AH
			level3.Add(4, new Gens_level2(new string[] { "AE", "AH" }, 3));
			levels2.Add(16, level3);
			m_blockDefaults.Add(11, levels2);


			levels2 = new SortedDictionary<int, SortedDictionary<int, Gens_level2>>();
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "ACF" }, 4));
			level3.Add(4, new Gens_level2(new string[] { "BG", "BJ" }, 3));
			// 13 - 8 - 128	: resl = 3, I = BG, BJ, AGM
			level3.Add(8, new Gens_level2(new string[] { "BG", "BJ", "AGM" }, 3));
			// 13 - 16 - 128	: resl = 3, I = BG, BJ, AGM, FM
			level3.Add(16, new Gens_level2(new string[] { "BG", "BJ", "FM", "AGM" }, 3));
			levels2.Add(128, level3);

			// 13 - 2 - 64	: resl = 4, I = ABM
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "ABM" }, 4));
			level3.Add(4, new Gens_level2(new string[] { "AB", "AC" }, 3));
			// 13 - 8 - 64	: resl = 3, I = AB, AC, BM
			level3.Add(8, new Gens_level2(new string[] { "AB", "AC", "BM" }, 3));
			// 13 - 16 - 64	: resl = 3, I = AB, AD, BE, BM
			level3.Add(16, new Gens_level2(new string[] { "AB", "AD", "BE", "BM" }, 3));
			levels2.Add(64, level3);

			// 13 - 2 - 32	: resl = 4, I = ABC
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "ABC" }, 4));
			level3.Add(4, new Gens_level2(new string[] { "DG", "DH" }, 3));
			level3.Add(8, new Gens_level2(new string[] { "AB", "AC", "AD" }, 3));
			levels2.Add(32, level3);

			// 13 - 2 - 16	: resl = 3, I = AG
			level3 = new SortedDictionary<int, Gens_level2>();
			level3.Add(2, new Gens_level2(new string[] { "AG" }, 3));
			// 13 - 4 - 16	: resl = 3, I = AF, AG
			level3.Add(4, new Gens_level2(new string[] { "AF", "AG" }, 3));
			levels2.Add(16, level3);
			m_blockDefaults.Add(12, levels2);
		}

		////////////////////////////////////////////////////
		public SortedDictionary<string, int> charMap
		{
			// Returns the live dictionary, so a caller that adds or removes names changes what
			// every helper in this instance sees.
			get { return m_alphbetMap; }
		}

		////////////////////////////////////////////////////
		public SortedDictionary<int, string> icharMap
		{
			// Shares its reference in the same way as charMap; edits made here are not mirrored
			// into charMap.
			get { return m_ialphbetMap; }
		}

		////////////////////////////////////////////////////
		public SortedDictionary<int, SortedDictionary<int, Gens_level2>> fractDefaults
		{
			// Indexed as fractDefaults[factors][innerKey]. The indexer throws KeyNotFoundException
			// for a missing pair, so TryGetValue suits unchecked inputs.
			get { return m_fractDefaults; }
		}

		////////////////////////////////////////////////////
		public SortedDictionary<int, SortedDictionary<int, SortedDictionary<int, Gens_level2>>> blockDefaults
		{
			// Indexed with three keys in turn. Not every second key carries every third key; for
			// example, under outer key 5 the second key 8 holds only third key 2.
			get { return m_blockDefaults; }
		}

		////////////////////////////////////////////////////
		private static int recProduct(int n, int len)
		{
			// Multiplies the len consecutive integers starting at n by splitting the run into two
			// halves and recursing. For example, recProduct(1, 5) = recProduct(1, 2) ×
			// recProduct(3, 3) = 2 × 60 = 120. A len of 1 or less returns n itself, so len 0
			// yields n, not 1.
			if (1 < len)
			{
				// Splitting in half keeps the recursion depth near log2(len) rather than len.
				int l = len >> 1;
				return (recProduct(n, l) * recProduct(n + l, len - l));
			}
			else
				return n;
		}

		////////////////////////////////////////////////////
		public static int factorial(int n)
		{
			// For n ≥ 1 this is the product of 1..n. The int result fits only up to 12! =
			// 479001600. A negative n reaches recProduct with len below 1 and comes back as 1.
			if (n == 0)
				return 1;
			else
				return recProduct(1, n);
		}

		////////////////////////////////////////////////////
		public static int combination(int n, int k)
		{
			// k must lie in 1..n. k = 0 throws here even though C(n, 0) is 1, while k = n puts
			// factorial(0) = 1 in the divisor and returns 1.
			if (k <= 0 || k > n)
				throw new ArgumentOutOfRangeException("k");

			// For example, combination(5, 2) = 120 / (6 × 2) = 10. Each factorial is an int, so
			// the result is right only while n! fits, that is for n ≤ 12.
			return (factorial(n) / (factorial(n - k) * factorial(k)));
		}

		////////////////////////////////////////////////////
		public bool getGenIndices(string gen, out int[] findx)
		{
			// Walks the characters one by one and turns each into a one-letter key. gen must not
			// be null.
			var ie = gen.GetEnumerator();
			int i = 0;

			// findx gets one slot per character, so "ACD" yields {0, 2, 3}. An empty string
			// returns true with an empty array.
			findx = new int[gen.Length];

			ie.Reset();
			while (ie.MoveNext() == true)
			{
				string e = ie.Current.ToString();
				// TryGetValue writes 0 into the slot when a character has no key, such as a digit.
				// After a false return, findx therefore holds a partial result that should not be
				// used.
				if (m_alphbetMap.TryGetValue(e, out findx[i++]) == false)
					return false;
			}

			return true;
		}

		////////////////////////////////////////////////////
		public bool getGenIndices(string[] gen, out int[] findx)
		{
			// Works like the string overload, but each array element is a whole name, so {"A",
			// "B1"} gives {0, 27}. Elements must be non-null, since a null key makes the
			// dictionary lookup throw.
			var ie = gen.GetEnumerator();
			int i = 0;

			findx = new int[gen.Length];

			ie.Reset();
			while (ie.MoveNext() == true)
			{
				// The non-generic array enumerator returns object, hence the cast.
				string e = (string)ie.Current;
				if (m_alphbetMap.TryGetValue(e, out findx[i++]) == false)
					return false;
			}

			return true;
		}

		////////////////////////////////////////////////////
		public bool getGenName(int[] findx, out string gen)
		{
			// gen starts empty, so an empty findx returns true with "". After a false return, gen
			// holds the names converted before the failing index.
			gen = "";
			for (int i = 0; i < findx.Length; i++)
			{
				string g;
				// Any index outside 0..51 fails; for example, {0, 52} returns false after
				// appending "A".
				if (m_ialphbetMap.TryGetValue(findx[i], out g) == false)
					return false;

				// Names are joined without separators, so {0, 27} gives "AB1". The
				// single-character getGenIndices cannot turn that back into {0, 27}.
				gen += g;
			}

			return true;
		}

		////////////////////////////////////////////////////
		public string getName(string[] gen)
		{
			// Concatenates the words in order with no separator, so {"AB", "CD"} becomes "ABCD"
			// and an empty array becomes "".
			var ie = gen.GetEnumerator();
			string n = "";

			ie.Reset();
			while (ie.MoveNext() == true)
			{
				string e = (string)ie.Current;
				n += e;
			}

			return n;
		}

		////////////////////////////////////////////////////
		public bool verifyGens(int nfacts, string[] gens)
		{
			int i;
			// Every generator must convert and every one of its indices must be below nfacts. An
			// empty gens array passes.
			for (i = 0; i < gens.Length; i++)
			{
				int[] ig;
				if (getGenIndices(gens[i], out ig) == false)
					return false;

				for (int j = 0; j < ig.Length; j++)
				{
					// With nfacts = 4, "ABE" fails because E maps to 4.
					if (ig[j] >= nfacts)
						return false;
				}
			}

			return true;
		}

		////////////////////////////////////////////////////
		public bool verifyUniqueGens(int nfacts, string[] gens)
		{
			// Keeps one sorted index array per generator so the second pass can compare them
			// pairwise.
			Array arr = Array.CreateInstance(typeof(int[]), gens.Length);

			int i;
			for (i = 0; i < gens.Length; i++)
			{
				int[] ig;
				if (getGenIndices(gens[i], out ig) == false)
					return false;

				for (int j = 0; j < ig.Length; j++)
				{
					if (ig[j] >= nfacts)
						return false;
				}
				// Sorting makes the check ignore letter order, so "AB" and "BA" both become {0,
				// 1}. Repeated letters are kept, so "AAB" stays {0, 0, 1} and does not match "AB".
				Array.Sort(ig);
				arr.SetValue(ig, i);
			}
			// Compares every pair i < k exactly once, so the work grows with the square of the
			// number of generators.
			for (i = 0; i < gens.Length - 1; i++)
			{
				int[] v1 = arr.GetValue(i) as int[];
				int k;
				for (k = i + 1; k < gens.Length; k++)
				{
					int[] v2 = arr.GetValue(k) as int[];
					// Arrays of different lengths can never match, so only equal-length pairs
					// reach the element check.
					if (v1.Length == v2.Length)
					{
						bool unique = true;
						// unique stays true only when every position matches, which means the pair
						// is a duplicate and the method returns false. Two empty strings therefore
						// count as duplicates.
						for (int j = 0; j < v1.Length; j++)
						{
							if (v1[j] != v2[j])
							{
								unique = false;
								break;
							}
						}
						if (unique == true)
							return false;
					}
				}
			}

			return true;
		}


		#region NESTED CLASSES
		////////////////////////////////////////////////////
		public class Gens_level2
		{
			/// <summary>
			/// Stores the generator words as given. The constructor keeps the caller's array
			/// reference, so later changes to that array show through here.
			/// </summary>
			public string[] m_gens;
			/// <summary>
			/// Stores the resolution that goes with the generators; the tables in this class use
			/// values from 3 to 8.
			/// </summary>
			public int m_resl;

			public Gens_level2(string[] gens, int resl)
			{
				m_gens = gens;
				m_resl = resl;
			}

		}
		#endregion

		#region UTILITIES
		////////////////////////////////////////////////////
		public class StringComparer : IComparer<string>
		{
			public StringComparer()
			{
			}

			/// <summary>
			/// Orders null first, then empty, then by length, then by string.Compare. As a result
			/// "Z" sorts before "A1", and sorting the charMap keys with this comparer reproduces
			/// index order 0..51.
			/// </summary>
			public int Compare(string x, string y)
			{
				// Handle the nulls first
				if (x == null && y == null)
					return 0;
				// Any non-null string sorts after null.
				if (x == null)
					return -1;
				if (y == null)
					return 1;

				// Handle the empty strings
				if (x.Equals(string.Empty) && y.Equals(string.Empty))
					return 0;
				// An empty string sorts before any non-empty string.
				if (x.Equals(string.Empty))
					return -1;
				if (y.Equals(string.Empty))
					return 1;

				// Length decides before content, so "AB" sorts after "Z".
				if (x.Length > y.Length)
					return 1;
				else if (x.Length < y.Length)
					return -1;

				// Strings of equal length fall back to the culture-sensitive string.Compare, so
				// the tie-break follows the current culture.
				return (string.Compare(x, y));
			}
		}
		#endregion

	}
}
