/*
 * Keeps the question bank in an SQLite file in the data folder, created on first use from word.sql
 * beside the program. executeQuery returns ten random unused questions, first marking every
 * question unused again when fewer than ten remain. updateIsUse marks one question as used by
 * rowid. Each call opens and disposes a connection of its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

/**
 * 题库数据库帮助类
 */
public class DbHelper
{
    private string connectionString;

    public DbHelper()
    {
        string dbPath = Application.persistentDataPath + "/word.db";
        // Checked before any connection is opened, because opening creates the file and it would
        // then always seem to exist.
        bool isNew = !File.Exists(dbPath);
        connectionString = "Data Source=" + dbPath;
        if (isNew)
        {
            //第一次使用时创建题库
            using (SqliteConnection connection = open())
            {
                // The whole script runs as one command on the new file.
                new SqliteCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "word.sql")), connection).ExecuteNonQuery();
            }
        }
    }

    /**
     * 随机获取十道未使用的题目, 不够时全部重置为未使用
     */
    public WordVo[] executeQuery()
    {
        List<WordVo> vos = new List<WordVo>();
        using (SqliteConnection connection = open())
        {
            SqliteCommand count = new SqliteCommand("SELECT COUNT(*) FROM word WHERE isUse = 0", connection);
            // For example, 7 unused questions left makes every row unused again, so the set starts
            // over.
            if (Convert.ToInt32(count.ExecuteScalar()) < 10)
            {
                new SqliteCommand("UPDATE word SET isUse = 0", connection).ExecuteNonQuery();
            }
            SqliteCommand query = new SqliteCommand("SELECT rowid, question, answer, response, type FROM word WHERE isUse = 0", connection);
            using (SqliteDataReader reader = query.ExecuteReader())
            {
                while (reader.Read())
                {
                    WordVo vo = new WordVo();
                    vo.rowid = reader.GetInt32(0);
                    vo.question = reader.GetString(1);
                    vo.answer = reader.GetInt32(2);
                    vo.response = reader.GetString(3);
                    vo.type = reader.GetInt32(4);
                    vos.Add(vo);
                }
            }
        }
        // A partial shuffle: each of the first ten slots swaps with a random slot from itself
        // onward. Random.Range excludes its top, so j stays below vos.Count. The table must have
        // at least ten rows.
        for (int i = 0; i < 10; i++)
        {
            int j = UnityEngine.Random.Range(i, vos.Count);
            WordVo temp = vos[i];
            vos[i] = vos[j];
            vos[j] = temp;
        }
        return vos.GetRange(0, 10).ToArray();
    }

    /**
     * 标记题目已使用
     */
    public void updateIsUse(int rowid)
    {
        using (SqliteConnection connection = open())
        {
            SqliteCommand command = new SqliteCommand("UPDATE word SET isUse = 1 WHERE rowid = $rowid", connection);
            // The rowid is bound as a parameter, not written into the SQL text.
            command.Parameters.AddWithValue("$rowid", rowid);
            command.ExecuteNonQuery();
        }
    }

    private SqliteConnection open()
    {
        SqliteConnection connection = new SqliteConnection(connectionString);
        connection.Open();
        return connection;
    }
}
