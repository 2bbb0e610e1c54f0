CREATE TABLE word (question TEXT NOT NULL, answer INTEGER NOT NULL, response TEXT NOT NULL, type INTEGER NOT NULL, isUse INTEGER NOT NULL DEFAULT 0);
-- answer: 1 = TRUE, 0 = FALSE. type: 2 history, 3 science, 4 geography, 5 sports, 6 art, 7 nature.
INSERT INTO word (question, answer, response, type) VALUES
('The Great Wall of China was built during a single dynasty.', 0, ' It was built and rebuilt over many dynasties, from the 7th century BC to the Ming.', 2),
('The first modern Olympic Games were held in Athens in 1896.', 1, ' Athens hosted the first modern Games in April 1896.', 2),
('Napoleon Bonaparte was born on the island of Corsica.', 1, ' He was born in Ajaccio, Corsica, in 1769.', 2),
('Water boils at 100 degrees Celsius at sea level.', 1, ' At standard sea-level pressure pure water boils at 100 degrees Celsius.', 3),
('Sound travels faster in air than in water.', 0, ' Sound travels about four times faster in water than in air.', 3),
('The human body has 206 bones in adulthood.', 1, ' A newborn has around 300 bones, which fuse to 206 in an adult.', 3),
('The Nile flows into the Red Sea.', 0, ' The Nile flows north into the Mediterranean Sea.', 4),
('Australia is both a country and a continent.', 1, ' Australia is the only country that covers a whole continent.', 4),
('Mount Everest lies on the border of Nepal and China.', 1, ' Its summit is on the border between Nepal and Tibet, China.', 4),
('A marathon is exactly 40 kilometres long.', 0, ' A marathon is 42.195 kilometres long.', 5),
('A basketball team has five players on the court.', 1, ' Each side plays with five players at a time.', 5),
('Tennis scores go love, 15, 30, 40, then game.', 1, ' A player needs four points, scored love, 15, 30, 40 and game.', 5),
('Leonardo da Vinci painted the Mona Lisa.', 1, ' Leonardo painted it in the early 16th century.', 6),
('Vincent van Gogh cut off his whole ear.', 0, ' He cut off part of his left ear in 1888.', 6),
('The Starry Night was painted by Claude Monet.', 0, ' The Starry Night is a work by Vincent van Gogh.', 6),
('Bats are the only mammals that can truly fly.', 1, ' Other gliding mammals glide; only bats fly with flapping wings.', 7),
('Spiders are insects.', 0, ' Spiders are arachnids: they have eight legs and two body parts.', 7),
('A group of lions is called a pride.', 1, ' Lions live in groups called prides.', 7);
