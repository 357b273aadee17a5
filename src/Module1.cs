using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

/// <summary>
/// SquareList nodes chain the empty squares; a walk stops at the node whose square is 0, not at a
/// null next.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 12)]
internal unsafe struct SquareList
{
	[FieldOffset(0)] public int square;
	[FieldOffset(8)] public SquareList* next;
}

/// <summary>
/// Offsets must match the native layout byte for byte. player must be 0 or 1, because n_discs is
/// indexed by player and by player ^ 1.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal unsafe struct Board
{
	[FieldOffset(0)] public fixed sbyte square[91];
	[FieldOffset(91)] public sbyte player;
	[FieldOffset(92)] public fixed int n_discs[2];
	[FieldOffset(100)] public int n_empties;
	[FieldOffset(104)] public double n_nodes;
	/// <summary>
	/// hash_code[0] picks the table entry and hash_code[1] is the key compared with the stored
	/// slots.
	/// </summary>
	[FieldOffset(112)] public fixed uint hash_code[2];
	[FieldOffset(132)] public SquareList* empties;
}

[StructLayout(LayoutKind.Explicit, Size = 96)]
internal struct Move
{
	[FieldOffset(0)] public int x;
	[FieldOffset(84)] public int score;
}

[StructLayout(LayoutKind.Explicit, Size = 100)]
internal unsafe struct MoveList
{
	[FieldOffset(0)] public Move move;
	[FieldOffset(96)] public MoveList* next;
}

[StructLayout(LayoutKind.Explicit, Size = 8)]
internal struct Hash
{
	[FieldOffset(0)] public uint key;
}

[StructLayout(LayoutKind.Explicit, Size = 16)]
internal struct HashEntry
{
	[FieldOffset(0)] public Hash first;
	[FieldOffset(8)] public Hash second;
}

[StructLayout(LayoutKind.Explicit)]
internal unsafe struct HashTable
{
	[FieldOffset(0)] public HashEntry* hash;
	[FieldOffset(4)] public int size;
}

internal partial class Module1
{
	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void Sleep(uint milliseconds);

	[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int fflush(_iobuf* stream);

	[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int putchar(int c);

	[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int clock();

	[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int puts(sbyte* s);

	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int SetThreadPriority(void* thread, int priority);

	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* GetCurrentThread();

	[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int toupper(int c);

	[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int fputc(int c, _iobuf* stream);

	[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int fputs(sbyte* s, _iobuf* stream);

	[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int tolower(int c);

	[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void exit(int code);

	[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* malloc(uint size);

	[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void free(void* memory);

	[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe _iobuf* __iob_func();

	/// <summary>
	/// Clearing the pointer means a repeated call passes null to free, which does nothing.
	/// </summary>
	internal static unsafe void hash_free(HashTable* hash_table)
	{
		free(hash_table->hash);
		hash_table->hash = null;
	}

	internal static unsafe Hash* hash_get(HashTable* hash_table, Board* board)
	{
		if (hash_table->size != 0) {
			// hash_code[0] is added to the base without masking, so it must already lie inside the
			// allocated entries. Each entry holds two slots. The result is null when size is 0 or
			// when neither slot's key matches.
			HashEntry* entry = hash_table->hash + board->hash_code[0];
			uint key = board->hash_code[1];
			if (entry->first.key == key) {
				return &entry->first;
			}
			if (entry->second.key == key) {
				return &entry->second;
			}
		}
		return null;
	}

	/// <summary>
	/// movelist[0] is a header that holds no move, and moves fill the slots after it. The buffer
	/// therefore needs one node more than the number of legal moves. With no legal move, the
	/// header's next is null.
	/// </summary>
	internal static unsafe void board_get_movelist(Board* board, MoveList* movelist)
	{
		MoveList* previous = movelist;
		MoveList* move = movelist + 1;

		for (SquareList* empty = board->empties; empty->square != 0; empty = empty->next) {
			if (board_get_move(board, empty->square, &move->move) != 0) {
				previous->next = move;
				previous = move;
				move++;
			}
		}
		previous->next = null;
	}

	internal static unsafe int board_get_mobility(Board* board, int player)
	{
		int mobility = 0;

		for (SquareList* empty = board->empties; empty->square != 0; empty = empty->next) {
			if (board_check_move(board, empty->square, player) != 0) {
				mobility++;
			}
		}
		return mobility;
	}

	/// <summary>
	/// Squares 10, 73, 17 and 80 count once each. Their two listed neighbours count only while that
	/// square is held, so the result runs from 0 to 12.
	/// </summary>
	internal static unsafe int board_get_corner_stability(Board* board, int player)
	{
		sbyte color = (sbyte)player;
		int stability = 0;

		if (board->square[10] == color) {
			stability++;
			if (board->square[11] == color) stability++;
			if (board->square[19] == color) stability++;
		}
		if (board->square[73] == color) {
			stability++;
			if (board->square[74] == color) stability++;
			if (board->square[64] == color) stability++;
		}
		if (board->square[17] == color) {
			stability++;
			if (board->square[16] == color) stability++;
			if (board->square[26] == color) stability++;
		}
		if (board->square[80] == color) {
			stability++;
			if (board->square[79] == color) stability++;
			if (board->square[71] == color) stability++;
		}
		return stability;
	}

	/// <summary>
	/// The node is unlinked before it is relinked, which keeps the chain whole even when the match
	/// is already first. A move not in the list leaves it unchanged.
	/// </summary>
	internal static unsafe void movelist_sort_bestmove(MoveList* movelist, int move)
	{
		MoveList* previous = movelist;

		for (MoveList* iter = movelist->next; iter != null; iter = iter->next) {
			if (iter->move.x == move) {
				previous->next = iter->next;
				iter->next = movelist->next;
				movelist->next = iter;
				return;
			}
			previous = iter;
		}
	}

	/// <summary>
	/// Empty squares are added to the side that is ahead, and a draw stays 0. For example, 30 to 28
	/// with 6 empties gives +8, and 28 to 30 gives -8.
	/// </summary>
	internal static unsafe int board_get_final_score(Board* board)
	{
		int player = board->player;
		int score = board->n_discs[player] - board->n_discs[player ^ 1];

		if (score < 0) {
			score -= board->n_empties;
		}
		else if (score > 0) {
			score += board->n_empties;
		}
		return score;
	}

	/// <summary>
	/// Only exact when no square is empty, because nothing is added for the winner.
	/// </summary>
	internal static unsafe int board_get_final_score_0(Board* board)
	{
		int player = board->player;
		return board->n_discs[player] - board->n_discs[player ^ 1];
	}

	/// <summary>
	/// movelist must hold at least one move, since the first is read without a null check. Scores
	/// are from the side to move.
	/// </summary>
	internal static unsafe void PVS_root(Board* board, HashTable* hash_table, int alpha, int beta, MoveList* movelist)
	{
		int best_alpha = alpha;
		int score;

		board->n_nodes += 1;

		MoveList* move = movelist->next;
		Move* bestmove = &move->move;

		// The first move gets the full window so that best_alpha holds a real score before the
		// null-window tests start.
		board_update_move(board, &move->move);
		if (board->n_empties == 0) {
			move->move.score = -board_get_final_score_0(board);
		}
		else if (board->n_empties == 1) {
			move->move.score = -board_get_final_score_1(board);
		}
		else if (board->n_empties == 2) {
			move->move.score = -board_get_final_score_2(board, -beta, -alpha, 0);
		}
		else if (board->n_empties < 7) {
			move->move.score = -alphabeta_shallow(board, -beta, -alpha, 0);
		}
		else {
			move->move.score = -PVS_deep(board, hash_table, -beta, -alpha, 0);
		}
		if (move->move.score > alpha) {
			best_alpha = move->move.score;
		}
		board_restore_move(board, &move->move);

		// The loop stops once best_alpha reaches beta, because no later move can change the
		// result.
		for (move = move->next; best_alpha < beta && move != null; move = move->next) {
			board_update_move(board, &move->move);
			if (board->n_empties == 0) {
				move->move.score = -board_get_final_score_0(board);
			}
			else if (board->n_empties == 1) {
				move->move.score = -board_get_final_score_1(board);
			}
			else if (board->n_empties == 2) {
				move->move.score = -board_get_final_score_2(board, -beta, -best_alpha, 0);
			}
			else if (board->n_empties < 7) {
				// A null window only shows whether the move beats best_alpha. A score strictly
				// between best_alpha and beta is a bound, not an exact value, so it is searched
				// again with score as the new lower edge.
				score = -alphabeta_shallow(board, -best_alpha - 1, -best_alpha, 0);
				move->move.score = score;
				if (best_alpha < score && score < beta) {
					move->move.score = -PVS_deep(board, hash_table, -beta, -score, 0);
				}
			}
			else {
				score = -PVS_deep(board, hash_table, -best_alpha - 1, -best_alpha, 0);
				move->move.score = score;
				if (best_alpha < score && score < beta) {
					move->move.score = -PVS_deep(board, hash_table, -beta, -score, 0);
				}
			}
			// This must run before the next board_update_move so that every move starts from the
			// root position.
			board_restore_move(board, &move->move);

			score = move->move.score;
			// The comparison is strictly greater, so on ties the earlier move is kept.
			if (score > bestmove->score) {
				bestmove = &move->move;
				if (score > best_alpha) {
					best_alpha = score;
				}
			}
		}

		// Moving the best move to the front lets a later call on the same list try it first.
		movelist_sort_bestmove(movelist, bestmove->x);
		// The entry is stored with the caller's alpha and beta, not the raised best_alpha.
		hash_update(hash_table, board, alpha, beta, bestmove->score, bestmove->x);
	}
}
